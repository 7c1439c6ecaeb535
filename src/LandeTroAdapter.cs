using System;

/// <summary>
/// The game's side of the LandeTro ad SDK.
/// </summary>
public class LandeTroAdapter
{
    /// <summary>
    /// onRewarded runs only when the video was watched to the end.
    /// </summary>
    public void ShowVideo(Action onRewarded, string placement = null)
    {
        LandeTroADS.Instance.ShowVideo(completed =>
        {
            if (completed && onRewarded != null)
            {
                onRewarded();
            }
        }, placement);
    }
}
