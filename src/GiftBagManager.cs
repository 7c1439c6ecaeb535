using System;
using System.Collections.Generic;

/// <summary>
/// The gift bags offered in the UIGift pop-up (table Config/CloudGiftBags). A bought bag is not
/// offered again ("GiftBagBought" + pay index). The ad bag (pay index -1) is earned by watching
/// its Sale videos, one each GIFT_ADS_CD_MINUTES; its reward restarts the count.
/// </summary>
public class GiftBagManager
{
    public enum PopPos
    {
        None,
        Login,
    }

    private const int GIFT_ADS_CD_MINUTES = 30;
    private const string GIFT_ADS_PLACEMENT = "giftPack";

    public static GiftBagManager Instance;

    public List<CloudGiftBag> GiftBags = new ConfigOperator().ReadTable("CloudGiftBags").ToObject<List<CloudGiftBag>>();

    private CloudGiftBag m_current;

    public GiftBagManager()
    {
        Instance = this;
    }

    // The ad bag's videos watched, saved as "GiftAdsWatchCount".
    public int WatchCount
    {
        get { return DB.GetInt("GiftAdsWatchCount"); }
        private set { DB.SetInt("GiftAdsWatchCount", value); }
    }

    /// <summary>
    /// The time until the next ad bag video; zero when one may be watched.
    /// </summary>
    public TimeSpan AdsCDTime
    {
        get
        {
            TimeSpan left = new DateTime(DB.GetLong("GiftAdsWatchTime")).AddMinutes(GIFT_ADS_CD_MINUTES) - GlobalVars.TimeNow;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }

    public bool IsGiftPackAdsReady()
    {
        return AdsCDTime == TimeSpan.Zero && GlobalVars.Ads.CanPlayVideo(GIFT_ADS_PLACEMENT);
    }

    /// <summary>
    /// The first bag not bought that pops at the place (None: any place); null when there is none.
    /// </summary>
    public CloudGiftBag GetCurrent(PopPos pos)
    {
        m_current = GiftBags.Find(p => DB.GetInt("GiftBagBought" + p.PayIndex) == 0 && (pos == PopPos.None || p.Pos == PopPos.None || p.Pos == pos));
        return m_current;
    }

    /// <summary>
    /// Shows an ad bag video; a view watched to the end is counted and starts the wait for the
    /// next one.
    /// </summary>
    public void WatchGiftPackAds()
    {
        GlobalVars.Ads.ShowVideo(() =>
        {
            WatchCount++;
            DB.SetLong("GiftAdsWatchTime", GlobalVars.TimeNow.Ticks);
            // The pop-up shows the new count and takes clicks again.
            UIWindowManager.Singleton.GetUIWindow<UIGift>().OnShow();
        }, GIFT_ADS_PLACEMENT);
    }

    /// <summary>
    /// The current bag: the ad bag is given when its videos are watched; another bag is bought
    /// with real money and given when paid. onSuccess runs after the bag is given.
    /// </summary>
    public void BuyGiftBag(Action onSuccess)
    {
        CloudGiftBag bag = m_current;
        if (bag.PayIndex == -1)
        {
            if (WatchCount < (int)bag.Sale)
            {
                return;
            }
            WatchCount = 0;
            GiveGiftBag(bag, onSuccess);
            return;
        }
        PaymentManager.GetInstance().Purchase(bag.PayIndex, () =>
        {
            DB.SetInt("GiftBagBought" + bag.PayIndex, 1);
            GiveGiftBag(bag, onSuccess);
        });
    }

    private void GiveGiftBag(CloudGiftBag bag, Action onSuccess)
    {
        bag.Rewards.Give();
        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    // True while the game offers gift bags.
    public bool Active
    {
        get { return GiftBags.Count > 0; }
    }

    /// <summary>
    /// Run each frame once loading has ended; the video cooldown is read from the clock, so
    /// nothing moves on here.
    /// </summary>
    public void Update()
    {
    }
}
