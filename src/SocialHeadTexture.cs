using UnityEngine;

/// <summary>
/// A player's head picture, shown by the UITexture on the same object. The picture is named by
/// the player's head string; an empty one keeps the default picture.
/// </summary>
public class SocialHeadTexture : MonoBehaviour
{
    public string HeadUrl;

    public void TryDisplayHead(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        HeadUrl = url;
        UITexture texture = GetComponent<UITexture>();
        if (texture != null)
        {
            texture.mainTexture = new Texture2D();
            texture.mainTexture.name = url;
        }
    }
}
