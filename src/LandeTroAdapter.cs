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

    /// <summary>
    /// A rewarded video for a gift; onRewarded runs when it was watched to the end.
    /// </summary>
    public void ShowGiftAd(Action onRewarded, string placement = null)
    {
        ShowVideo(onRewarded, placement);
    }

    public bool CanPlayVideo(string placement = null)
    {
        return LandeTroADS.Instance.IsVideoReady(placement);
    }

    /// <summary>
    /// True when the placement's video asks the player to install an app.
    /// </summary>
    public bool IsDownloadAndWatch(string placement)
    {
        return LandeTroADS.Instance.IsInstallVideo(placement);
    }

    public void HideBanner()
    {
        LandeTroADS.Instance.HideBanner();
    }

    public bool IsGiftAdAvailable(string placement = null)
    {
        return LandeTroADS.Instance.IsVideoReady(placement);
    }

    public bool IsInsertADReady()
    {
        return LandeTroADS.Instance.IsInterstitialReady();
    }

    public void ShowInsertAD()
    {
        LandeTroADS.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Asks the SDK whether its ads are loaded, which makes it load the ones that are not.
    /// </summary>
    public void PingAD()
    {
        LandeTroADS.Instance.IsVideoReady();
        LandeTroADS.Instance.IsInterstitialReady();
    }
}
