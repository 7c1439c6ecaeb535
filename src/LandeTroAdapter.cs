using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's side of the LandeTro ad SDK.
/// </summary>
public class LandeTroAdapter
{
    // Each placement's settings (table Config/AdData).
    private JObject m_adData = (JObject)new ConfigOperator().ReadTable("AdData");

    /// <summary>
    /// The placement's setting under the key; def when it has none.
    /// </summary>
    public T GetAdData<T>(string placement, T def, string key)
    {
        JToken value = placement == null ? null : m_adData.SelectToken(placement + "." + key);
        return value == null ? def : value.ToObject<T>();
    }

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

    // The player bought the removal of the ads, or spent enough for it.
    public bool HasBuyRemoveAds;

    /// <summary>
    /// An interstitial under the tag, when one is ready and, unless bForce, the interval since the
    /// last one has passed. True when it was shown.
    /// </summary>
    public bool ShowInsertAD(bool bForce, string tag)
    {
        if (!bForce && Timer.GetSysTimeSinceStartUp() - GlobalVars.LastADTime < GlobalVars.ADInterval)
        {
            return false;
        }
        if (!IsInsertADReady())
        {
            return false;
        }
        ShowInsertAD();
        GlobalVars.RefreshADInterval();
        return true;
    }
}
