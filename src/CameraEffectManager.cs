using UnityEngine;

/// <summary>
/// The camera effects over the game area: the blur and the dark colour mask behind a pop-up, the
/// focus on the stage chosen, and the shader effects on the board.
/// </summary>
public class CameraEffectManager
{
    public static CameraEffectManager Singleton;

    public bool IsBlurring;

    public CameraEffectManager()
    {
        Singleton = this;
    }

    /// <summary>
    /// Ends the blur at once, without fading it out.
    /// </summary>
    public void EndBlurRapid()
    {
        IsBlurring = false;
    }

    // The dark mask over the game area, and whether the chosen stage stays in focus.
    public UISprite ColorMask;
    public bool IsFocus;

    public void SetColorMask(UISprite mask)
    {
        ColorMask = mask;
        ColorMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// bDark shows the colour mask, bFocus keeps the chosen stage clear, bBlur blurs the game
    /// area; all false ends the effect.
    /// </summary>
    public void BlurGameArea(bool bDark, bool bFocus, bool bBlur)
    {
        IsBlurring = bBlur;
        IsFocus = bFocus;
        if (ColorMask != null)
        {
            ColorMask.gameObject.SetActive(bDark);
        }
    }

    public void AddShpereEffect(float x, float y)
    {
        AddEffect("Effects/ShpereEffect", x, y);
    }

    public void AddShockWavesEffect(float x, float y)
    {
        AddEffect("Effects/ShockWavesEffect", x, y);
    }

    // The effect plays for a second at the point of the game camera.
    private void AddEffect(string path, float x, float y)
    {
        GameObject effect = Object.Instantiate(Resources.Load(path)) as GameObject;
        effect.transform.parent = GlobalVars.cameraGame.transform;
        effect.transform.localPosition = new Vector3(x, y, 0);
        Object.Destroy(effect, 1f);
    }
}
