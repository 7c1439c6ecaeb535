/*
 * Popup for a locked map blocker that offers three ways through: watching enough rewarded videos,
 * spending an owned unlock item or coins, or a direct unlock button. Each path ends in
 * UnlockLevelAndGoToMap, which unlocks the blocker, refreshes portals, uploads user data and
 * closes the popup. The blocker in play is chosen by GlobalVars.CurBlockerIndex into
 * CapsConfig.Blockers, and video progress is stored per blocker stage in DB. RefreshBlocker fills
 * the labels on each show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using static BaseApplication;

public class UIBlocker : UIWindow
{
    private UILabel m_leftStar;
    private UILabel m_goldCostLabel;
    private UILabel m_starCount;
    private UILabel m_dialogContent;
    private UILabel m_askLabel;
    private UIButton m_askbtn;
    private List<CloudMessageData> m_listmsg;
    private NumberDrawer m_goldCostDrawer;
    /// <summary>
    /// Three social head slots, found as Head1 to Head3 under the stage board.
    /// </summary>
    private Transform[] m_socialHeads = new Transform[3];
    private UISprite m_dialogImg;

    private Transform m_body;
    private Transform m_socialTrans;
    private UILabel m_watchTip;
    /// <summary>
    /// Ad placement id passed to the ads service; only set for the JellyJam skin.
    /// </summary>
    private string m_videoId;

    public override void OnCreate()
    {
        base.OnCreate();
        m_body = GetChildComponent<Transform>("StageBoard");
        m_body.gameObject.SetActive(true);

        for (int i = 0; i < 3; i++)
        {
            m_socialHeads[i] = m_body.FindComponent<Transform>("Head" + (i + 1));
        }

        m_leftStar = m_body.FindComponent<UILabel>("CollectLeftLabel");
        m_goldCostLabel = m_body.FindComponent<UILabel>("CostGoldLabel");
        m_goldCostDrawer = m_body.FindComponent<NumberDrawer>("GoldCost");
        m_starCount = m_body.FindComponent<UILabel>("StarCountLabel");
        m_askLabel = m_body.FindComponent<UILabel>("AskBtnLabel");
        m_askbtn = m_body.FindComponent<UIButton>("AskBtn");
        m_listmsg = new List<CloudMessageData>();
        m_watchTip = m_body.FindComponent<UILabel>("WatchTip");
        m_dialogContent = GetChildComponent<UILabel>("DialogContent");
        m_dialogImg = GetChildComponent<UISprite>("DialogImg");
        m_socialTrans = GetChildComponent<Transform>("HeadTrans");

        AddChildComponentMouseClick("CollectMoreStar", () =>
        {
            LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIGetMoreStar>());
        });

        AddChildComponentMouseClick("CloseBtn", () =>
        {
            BaseSingleton.mCurGameState.ClosePopUpWindow();
        });

        UIToolkits.AddChildComponentMouseClick(m_body, "AskBtn", () =>
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:Blocker");
                AnalyticsEvent.Custom("Ads:Blocker");
            }

            // The callback runs after a video is watched and counts views per blocker stage under
            // a persisted key.
            GlobalVars.Ads.ShowVideo(() =>
            {
                string key = "BlockerStage_" + CapsConfig.Blockers[GlobalVars.CurBlockerIndex].Stage;
                int times = DB.GetInt(key) + 1;
                DB.SetInt(key, times);
                // Unlocks only when the count equals the required number exactly; with 3 required
                // and 1 stored, this view makes 2 and the tip reads "Watch 1 times".
                if (times == CapsConfig.Blockers[GlobalVars.CurBlockerIndex].UnLockUser)
                {
                    UnlockLevelAndGoToMap();
                }
                else
                {
                    m_watchTip.text = "Watch " + (CapsConfig.Blockers[GlobalVars.CurBlockerIndex].UnLockUser - times) + " times to unlock";
                }
            }, m_videoId);
        });

        UIToolkits.AddChildComponentMouseClick(m_body, "BuyBtn", () =>
        {
            GameUserItemManager.ItemEvent = "UnLockBlock";
            // An owned unlock item is used first, so coins are only charged when none is held.
            if (GameUserItemManager.Instance.UseItem(PurchasedItem.ItemPreGame_UnlockLevel, 1))
            {
                UnlockLevelAndGoToMap();
            }
            else
            {
                int price = CapsConfig.GetItemPrice(PurchasedItem.ItemPreGame_UnlockLevel);
                if (LocalUser.Current.Coins >= price)
                {
                    PaymentManager.CoinsEvent = "MapGuide";
                    PaymentManager.GetInstance().ConsumeCoins(price);

                    if (GlobalVars.UseSFX) AudioController.Play("Purchase");
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(
                                                GameAnalyticsSDK.GAResourceFlowType.Sink,
                                                "Coins",
                                                price,
                                                "Func",
                                                "UnlockBlocker");
                    }
                    UnlockLevelAndGoToMap();
                }
                else
                {
                    // Not enough coins opens the store on the coin tab, tagging the cart with this
                    // window.
                    PaymentManager.GetInstance().CartType = "UIBlocker";
                    LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN, true);
                }
            }
        });

        UIToolkits.AddChildComponentMouseClick(m_body, "UnlockBtn", () =>
        {
            UnlockLevelAndGoToMap();
        });

        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            m_videoId = "blocker";
        }

        if (BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Sets the area tip flag on an area's first stage, then unlocks, refreshes portals and uploads
    /// the changed user data before closing.
    /// </summary>
    private void UnlockLevelAndGoToMap()
    {
        if (MapController.Instance.IsAreaFirstStage())
        {
            GlobalVars.NeedPlayArearTip = 1;
            DB.SetInt("NeedPlayArearTip", GlobalVars.NeedPlayArearTip);
        }
        MapController.Instance.UnlockBlocker();
        MapController.Instance.RefreshPortals();
        CloudLoginManager.Instance.UploadUserData();
        LoginState.Instance.ClosePopUpWindow();
    }

    public override void OnShow()
    {
        base.OnShow();

        if (GameEnviroment.Instance.EnableGA)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("UI:Blocker");
            AnalyticsEvent.Custom("UI:Blocker");
        }
        RefreshBlocker();
    }

    /// <summary>
    /// Reads the stored view count to show how many videos remain, and enables the ask button only
    /// when the ads service can play a video for this placement.
    /// </summary>
    public void RefreshBlocker()
    {
        int totalStar = LocalUser.Current.TotalStar;
        string key = "BlockerStage_" + CapsConfig.Blockers[GlobalVars.CurBlockerIndex].Stage;
        int times = DB.GetInt(key);

        m_leftStar.text = string.Format(Localization.Get("UIUnlockCollectStars"), CapsConfig.Blockers[GlobalVars.CurBlockerIndex].UnLockStar);
        m_goldCostLabel.text = string.Format(Localization.Get("UIUnlockCostGold"), CapsConfig.GetItemPrice(PurchasedItem.ItemPreGame_UnlockLevel));
        m_goldCostDrawer.SetNumberRapid( CapsConfig.GetItemPrice(PurchasedItem.ItemPreGame_UnlockLevel));
        m_starCount.text = totalStar + "/" + CapsConfig.Blockers[GlobalVars.CurBlockerIndex].UnLockStar;
        m_watchTip.text = "Watch " + (CapsConfig.Blockers[GlobalVars.CurBlockerIndex].UnLockUser - times) + " times to unlock";
        m_askbtn.isEnabled = GlobalVars.Ads.CanPlayVideo(m_videoId);
    }
}
