using UnityEngine;

/// <summary>
/// Frame-by-frame animation of the UISprite on the same object: sprites prefix+1 .. prefix+frameCount
/// at frameRate frames a second. A looping one runs on; otherwise it stops at the end, shows
/// defaultSprite and isPlaying turns false.
/// </summary>
public class FramedSprite : MonoBehaviour
{
    public string prefix;
    public string defaultSprite;
    public int frameCount = 4;
    public float frameRate = 10f;
    public bool bLoop;
    public bool isPlaying;

    private float m_time;

    public void ResetToBeginningPos()
    {
        m_time = 0;
        isPlaying = true;
        GetComponent<UISprite>().spriteName = prefix + 1;
    }

    void Update()
    {
        if (!isPlaying && !bLoop)
        {
            return;
        }
        isPlaying = true;
        m_time += Time.deltaTime;
        int frame = (int)(m_time * frameRate);
        if (frame >= frameCount)
        {
            if (!bLoop)
            {
                isPlaying = false;
                GetComponent<UISprite>().spriteName = defaultSprite;
                return;
            }
            m_time -= frameCount / frameRate;
            frame %= frameCount;
        }
        GetComponent<UISprite>().spriteName = prefix + (frame + 1);
    }
}
