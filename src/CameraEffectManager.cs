/// <summary>
/// The camera effects over the game area, such as the blur behind a pop-up.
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
}
