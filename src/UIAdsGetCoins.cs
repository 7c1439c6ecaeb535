/*
 * Popup offering coins for watching a rewarded video. OnShow reads the coin amount for the current
 * videoid from the ad data and puts it in the message. The video button plays the ad, and when its
 * callback runs it closes the popup, credits the coins, logs analytics events if enabled and shows
 * the gained items.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class UIAdsGetCoins : UIWindow
{
    /// <summary>
    /// Shared across instances; set to "freeShop" only for the JellyJam skin, otherwise left as it
    /// was.
    /// </summary>
    public static string videoid;
    UILabel m_msgLbl;
    int goldNum;
    public static float m_lastRewardVideoTime = 0;

    public override void OnCreate()
    {
        base.OnCreate();
        m_msgLbl= this.GetChildComponent<UILabel>("MessageLabel");
        AddChildComponentMouseClick("VideoBtn", () =>
        {
            // The start time is kept in the static m_lastRewardVideoTime, which other classes can
            // read.
            m_lastRewardVideoTime = Timer.GetSysTimeSinceStartUp();
            GlobalVars.Ads.ShowVideo(() =>
            {
                BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
                // CoinsEvent is set before AddCoins so the added coins are tagged with this
                // source.
                PaymentManager.CoinsEvent = "FreeShop";
                PaymentManager.GetInstance().AddCoins(goldNum);
                UINewItem.AppendGold(goldNum);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GetCoinsAfterUIStoreRewarded", null);
                    AnalyticsEvent.Custom("Ads:GetCoinsAfterUIStoreRewarded");
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source,
                        "Coins", goldNum, "Ads", "UIStoreADGetCoin", null);
                }
                UINewItem.ShowItems(null);
            }, videoid);
        });

        AddChildComponentMouseClick("CloseBtn", () =>
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        });

        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            videoid = "freeShop";
        }

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // Read on every show, so the amount follows the current ad data; goldNum is what the
        // reward callback later credits.
        goldNum = GlobalVars.Ads.GetAdData<int>(videoid, 5, "number");
        m_msgLbl.text = string.Format(Localization.Get("CloseStoreWatchVideo"), goldNum);

    }

}
