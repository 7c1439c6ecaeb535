/*
 * Runs the out-of-hearts popup. It shows the countdown to the next heart and offers several ways
 * to continue: use or buy a one-heart or hearts item, watch a rewarded video, open the coin store,
 * or play once a heart is available. OnCreate binds the child widgets and click handlers once.
 * OnShow calls RefreshADBtn before RefreshHeartDisplay and records out-of-heart statistics and
 * analytics. OnUpdate animates the heart fill every frame and calls RefreshHeartDisplay only when
 * the heart count crosses the max. The static ClickedStageNumber tells the Play button which map
 * stage to reopen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using GameAnalyticsSDK.Wrapper;

public class UINoMoreHearts : UIWindow
{
    /// <summary>
    /// Stage to reopen from the map when Play is pressed; -1 means none. It is cleared in OnCreate
    /// and set to GlobalVars.CurStageNum after an item adds hearts.
    /// </summary>
    public static int ClickedStageNumber = -1;

    private UILabel m_MessageLabel;
    private UILabel m_CountDown;
    private UILabel m_CountDownShadow;
    private UILabel m_AskFriendLabel;
    private UIButton m_askfriendBtn;

    private UIButton m_watchVideoBtn;

    private Transform m_adBoard;
    private UIButton m_askFriendHeartBtn;

    private UISprite m_mapHeartFront;
    //red line
    private UISprite m_heartLine;
    private UILabel m_heartNum;
    private UILabel m_heartNumShadow;
    private UIButton m_facebookBtn;

    private UIButton m_1HeartBtn;
    private UIButton m_5HeartBtn;
    private UIButton m_playBtn;
    private ParticleSystem m_getHeartParticle;

    private Transform m_heartRecoveringBoard;
    private Transform m_heartMaxBoard;
    /// <summary>
    /// Ad placement passed to CanPlayVideo and ShowVideo; it becomes "freeLife" for the JellyJam
    /// skin and stays empty otherwise.
    /// </summary>
    private String heartVideoId = String.Empty;
    /// <summary>
    /// Written by RefreshADBtn and read by OnShow, so RefreshADBtn has to run first.
    /// </summary>
    private bool m_showAD = false;
    /// <summary>
    /// Counts videos rewarded through this window; once it passes 5, RefreshADBtn stops offering
    /// the video.
    /// </summary>
    public int WatchVideoCount;

    public override void OnCreate()
    {
        base.OnCreate();

        // Starting with no remembered stage means Play is hidden on the map until an item or a
        // video has added hearts.
        ClickedStageNumber = -1;
        m_MessageLabel = GetChildComponent<UILabel>("MessageLabel");
        m_CountDown = GetChildComponent<UILabel>("CountLabel");
        m_CountDownShadow = GetChildComponent<UILabel>("CountLabelShadow");

        m_AskFriendLabel = GetChildComponent<UILabel>("AskFriendLabel");
        m_mapHeartFront = GetChildComponent<UISprite>("HeartFront");
        m_heartLine = GetChildComponent<UISprite>("HeartLine");
        m_heartNum = GetChildComponent<UILabel>("HeartNum");
        m_heartNumShadow = GetChildComponent<UILabel>("HeartNumShadow");
        m_facebookBtn = GetChildComponent<UIButton>("FacebookBtn");
        m_watchVideoBtn = GetChildComponent<UIButton>("WatchVideoBtn");
        m_playBtn = GetChildComponent<UIButton>("PlayGameBtn");
        // Hidden until RefreshADBtn decides the video offer applies.
        m_watchVideoBtn.gameObject.SetActive(false);
        // The popup is closed before routing: in the Game state the stage info popup reopens; on
        // the map the remembered stage is clicked, if there is one.
        AddChildComponentMouseClick("PlayGameBtn", () =>
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true);
            if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Game)
            {
                GameState.Instance.PopUpStageInfo();
            }
            else if (ClickedStageNumber > -1)
            {
                MapController.Instance.ClickStage(ClickedStageNumber);
            }
        });

        //1 heart
        m_1HeartBtn = GetChildComponent<UIButton>("Heart1Btn");
        //5 heart
        m_5HeartBtn = GetChildComponent<UIButton>("Heart5Btn");

        m_getHeartParticle = GetChildComponent<ParticleSystem>("HeartFullEffect");
        
        m_heartRecoveringBoard = GetChildComponent<Transform>("HeartRecovering");
        m_heartMaxBoard = GetChildComponent<Transform>("HeartMax");

        // UseItem returns false when the item cannot be consumed. In that case the purchase window
        // opens instead, with UsingItem and the event and cart tags set first so it knows which
        // item and source apply.
        AddChildComponentMouseClick("Heart1Btn", () =>
        {
            GameUserItemManager.ItemEvent = "NoMoreHeart";
            if (GameUserItemManager.Instance.UseItem(PurchasedItem.Item_AddOneHeart, 1))
            {
                AudioController.Play("Purchase");
                HeartManager.HeartEvent = "NoMoreHeart";
                HeartManager.AddHeart(1);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Heart", 1, "UseItem", "AddOnHeart");
                }
                // Remembering the current stage is what makes Play visible on the map in
                // RefreshHeartDisplay once the heart is added.
                ClickedStageNumber = GlobalVars.CurStageNum;
                m_getHeartParticle.gameObject.SetActive(true);
                m_getHeartParticle.Play();
                RefreshHeartDisplay();
            }
            else
            {
                PaymentManager.GetInstance().CartType = "UINoMoreHeart";
                GlobalVars.UsingItem = PurchasedItem.Item_AddOneHeart;
                PaymentManager.CoinsEvent = "NoMoreHeart";
                GameUserItemManager.ItemEvent = "NoMoreHeart";
                BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UIGetItem>());
            }
        });
        // Same flow as the one-heart button, but consuming the hearts item adds six hearts.
        AddChildComponentMouseClick("Heart5Btn", () =>
        {
            GameUserItemManager.ItemEvent = "NoMoreHeart";
            if (GameUserItemManager.Instance.UseItem(PurchasedItem.Item_Hearts, 1))
            {
                AudioController.Play("Purchase");
                m_getHeartParticle.gameObject.SetActive(true);
                m_getHeartParticle.Play();
                ClickedStageNumber = GlobalVars.CurStageNum;
                HeartManager.HeartEvent = "NoMoreHeart";
                HeartManager.AddHeart(6);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Heart", 6, "UseItem", "Add5Heart");
                }
                RefreshHeartDisplay();
            }
            else
            {
                GlobalVars.UsingItem = PurchasedItem.Item_Hearts;
                PaymentManager.GetInstance().CartType = "UINoMoreHeart";
                PaymentManager.CoinsEvent = "NoMoreHeart";
                GameUserItemManager.ItemEvent = "NoMoreHeart";
                BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UIGetItem>());
            }
        });
        m_adBoard = GetChildComponent<Transform>("AdBoard");
        m_askFriendHeartBtn = GetChildComponent<UIButton>("AskFriendHeartBtn");
        m_askFriendHeartBtn.gameObject.SetActive(false);
        m_adBoard.gameObject.SetActive(false);
        // Closing from inside a game also leaves the game and returns to the map; on the map it
        // only closes.
        AddChildComponentMouseClick("CloseBtn", () =>
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true);
            if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Game)
            {
                GameState.Instance.BackToMap();
            }

        });
        // The coin tab opens through the login state's store when on the login screen and through
        // the game state's store otherwise.
        AddChildComponentMouseClick("GotoStoreBtn", () =>
        {
            PaymentManager.GetInstance().CartType = "UINoMoreHeart";
            if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Login)
            {
                LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN);
            }
            else
            {
                GameState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN);
            }
        });

        AddChildComponentMouseClick("FacebookBtn", () =>
        {
        });

        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            heartVideoId = "freeLife";
        }
        // The callback given to ShowVideo grants the reward, shows a message, refreshes the offer
        // and hearts, and stores the watch time under "LastWatchHeartVideoTickL".
        AddChildComponentMouseClick("WatchVideoBtn", () =>
        {
            GlobalVars.Ads.ShowVideo(() =>
            {
                WatchVideoCount++;
                String text = String.Empty;
                if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
                {
                    DateTime time = DateTime.Now;
                    string key = "firstViewHeartAd";
                    // The last grant time is kept in DB as ticks, defaulting to DateTime.MinValue,
                    // so the first watch always qualifies. For example, last grant at 09:00
                    // yesterday and now 10:00 gives about 1.04 days, which grants the
                    // infinite-heart item and resets the stamp; at 08:00 it is about 0.96 days, so
                    // only one heart is added.
                    if ((time - new DateTime(DB.GetLong(key, DateTime.MinValue.Ticks))).TotalDays >= 1)
                    {
                        DB.SetLong("firstViewHeartAd", System.DateTime.Now.Ticks);
                        text = "UIGotHeartLimit";
                        GameUserItemManager.ItemEvent = "NorMoreHeart_UnLimit";
                        GameUserItemManager.Instance.AddItem(PurchasedItem.Item_InfiniteHeart, 1, 1);
                        if (GameEnviroment.Instance.EnableGA)
                        {
                            GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Heart", 1, "Ads", "Limit_1_Hour");
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GetLimitHeart");
                            AnalyticsEvent.Custom("Ads:GetLimitHeart");
                        }
                        HudManager.Instance.FlyItem(PurchasedItem.Item_InfiniteHeart, m_mapHeartFront.transform, 1);
                    }
                    else
                    {
                        text = "UIGotHeart";
                        HeartManager.HeartEvent = "NoMoreHeart";
                        HeartManager.AddHeart(1);
                        if (GameEnviroment.Instance.EnableGA)
                        {
                            GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Heart", 1, "Ads", "Add1Heart");
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GetHeart");
                            AnalyticsEvent.Custom("Ads:GetHeart");
                        }
                    }
                }
                else
                {
                    // Skins other than JellyJam always get one heart per video and do not set
                    // HeartEvent.
                    text = "UIGotHeart";
                    HeartManager.AddHeart(1);
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Heart", 1, "Ads", "Add1Heart");
                        GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GetHeart");
                    }

                }
                UIMessageBox.Show(Localization.Get(text), true, null, "UIMessageTitle");
                // The popup stays open: the ad offer and Play follow the new hearts and watch count.
                RefreshADBtn();
                RefreshHeartDisplay();

                // The tick is stored both on the local user and in DB under its own key.
                LocalUser.Current.LastWatchHeartVideoTick = System.DateTime.Now.Ticks;
                DB.SetLong("LastWatchHeartVideoTickL", LocalUser.Current.LastWatchHeartVideoTick);
            }, heartVideoId);
        });
        AddChildComponentMouseClick("AskFriendHeartBtn", () =>
        {
            UIWindowManager.Singleton.CreateWindow<UIFriendsRequest>().ShowFriendRequestUI(0);
        });
        m_askfriendBtn = GetChildComponent<UIButton>("AskfriendsBtn");
        UISprite askFriendBoard = GetChildComponent<UISprite>("AdBoard");

        // In wide mode the whole window is drawn at 80% scale.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Brings Play, ask-friend, the recovering or max board, and both item buttons in line with the
    /// current heart and item counts. OnShow, the item handlers, the video callback and OnUpdate
    /// call it when the max state changes.
    /// </summary>
    void RefreshHeartDisplay()
    {
        // Play shows only when there is somewhere to go (the Game state or a remembered stage) and
        // at least one heart. Otherwise ask-friend is shown if cloud login succeeded.
        if (((BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Game) || ClickedStageNumber > -1)
            && HeartManager.HeartCount > 0)
        {
            m_playBtn.gameObject.SetActive(true);
            m_askFriendHeartBtn.gameObject.SetActive(false);
        }
        else
        {
            m_playBtn.gameObject.SetActive(false);
            if (CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess)
            {
                m_askFriendHeartBtn.gameObject.SetActive(true);
            }
        }
        #region show heart state
        // The recovering board goes with a running countdown; the max board replaces it when
        // hearts are full.
        if (HeartManager.HeartCount < HeartManager.MaxHeartCount)
        {
            m_heartMaxBoard.gameObject.SetActive(false);
            m_heartRecoveringBoard.gameObject.SetActive(true);
        }
        else
        {
            m_heartMaxBoard.gameObject.SetActive(true);
            m_heartRecoveringBoard.gameObject.SetActive(false);
        }
        #endregion
        // Each button's child "Label" reads Use while the player owns that item and Buy otherwise.
        // An owned item's button is dimmed to half alpha and disabled when hearts are already at
        // max, since adding hearts then has no use.
        UILabel txtLabel = UIToolkits.FindComponent<UILabel>(m_1HeartBtn.transform, "Label");

        int itemCount = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart);
        if (itemCount > 0)
        {
            txtLabel.text = Localization.Get("UIUse");
            if (GameEnviroment.Instance.CurSkin == SkinName.JewelMania)
            {
                m_1HeartBtn.normalSprite = "BtnMid1";
            }
            else
            {
                m_1HeartBtn.normalSprite = "BtnMid";
            }

            if (HeartManager.HeartCount < HeartManager.MaxHeartCount)
            {
                SetButtonAlpha(m_1HeartBtn.transform, 1);
                m_1HeartBtn.enabled = true;
            }
            else
            {
                m_1HeartBtn.enabled = false;
                SetButtonAlpha(m_1HeartBtn.transform, 0.5f);
            }
        }
        else
        {
            txtLabel.text = Localization.Get("UIBuy");
            m_1HeartBtn.normalSprite = "BtnMidOrange";
        }

        // Same rules for the hearts-item button.
        txtLabel = UIToolkits.FindComponent<UILabel>(m_5HeartBtn.transform, "Label");
        itemCount = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts);
        if (itemCount > 0)
        {
            txtLabel.text = Localization.Get("UIUse");
            if (GameEnviroment.Instance.CurSkin == SkinName.JewelMania)
            {
                m_5HeartBtn.normalSprite = "BtnMid1";
            }
            else
            {
                m_5HeartBtn.normalSprite = "BtnMid";
            }

            if (HeartManager.HeartCount < HeartManager.MaxHeartCount)
            {
                SetButtonAlpha(m_5HeartBtn.transform, 1);
                m_5HeartBtn.enabled = true;
            }
            else
            {
                m_5HeartBtn.enabled = false;
                SetButtonAlpha(m_5HeartBtn.transform, 0.5f);
            }
        }
        else
        {
            txtLabel.text = Localization.Get("UIBuy");
            m_5HeartBtn.normalSprite = "BtnMidOrange";
        }

        //display free item count
        UILabel itemCountLabel = GetChildComponent<UILabel>("FreeItem1");
        // The badge shows how many one-heart items are owned and is hidden at zero; "FreeItem5"
        // does the same for the hearts item.
        itemCount = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart);
        if (itemCount > 0)
        {
            itemCountLabel.text = itemCount.ToString();
            itemCountLabel.gameObject.SetActive(true);
        }
        else
        {
            itemCountLabel.gameObject.SetActive(false);
        }

        itemCountLabel = GetChildComponent<UILabel>("FreeItem5");
        itemCount = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts);
        if (itemCount > 0)
        {
            itemCountLabel.gameObject.SetActive(true);
            itemCountLabel.text = itemCount.ToString();
        }
        else
        {
            itemCountLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies one alpha to every UIWidget found under the button's transform, so its label and
    /// sprites fade together.
    /// </summary>
    void SetButtonAlpha(Transform trans, float alpha)
    {
        List<UIWidget> widgets = new List<UIWidget>();
        UIToolkits.FindComponents<UIWidget>(trans, widgets);
        foreach (UIWidget widget in widgets)
        {
            widget.alpha = alpha;
        }
    }

    /// <summary>
    /// Runs every frame. When the max board no longer matches the heart count, it calls
    /// RefreshHeartDisplay: hearts dropping below max while the max board shows, or reaching max
    /// while it is hidden.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        #region red log animatation
        if (HeartManager.HeartCount < HeartManager.MaxHeartCount)
        {
            int interval = HeartManager.GetHeartInterval();
            TimeSpan time = GlobalVars.TimeUtcNow - HeartManager.GetHeartTime;
            // Time left is the recovery interval minus the time since GetHeartTime. For example,
            // interval 1800 s and 700 s elapsed gives 1100 s left, which is 18 min 20 s, shown as
            // "00:18:20".
            int leftSeconds = interval - (int)time.TotalSeconds;
            int minite = leftSeconds / 60;
            int second = leftSeconds % 60;

            // Fill is the elapsed share of the interval; 700 of 1800 s gives about 0.389.
            m_mapHeartFront.fillAmount = (float)(interval - leftSeconds) / interval;
            if (!m_heartLine.isVisible)
            {
                m_heartLine.gameObject.SetActive(true);
            }

            // The red line rises with the fill from y -72 to 72; at fill 0.389 it sits near -16.
            m_heartLine.LocalPositionY(Mathf.Lerp(-72f, 72f, m_mapHeartFront.fillAmount));
            // Mathf.Lerp clamps its factor, so x slides from 25 toward 7 while the fill is small
            // and is held at 7 once the factor reaches 1.
            if (m_mapHeartFront.fillAmount < 0.31)
                m_heartLine.LocalPositionX(Mathf.Lerp(25f, 7f, m_mapHeartFront.fillAmount / 0.13f));
            else
                m_heartLine.LocalPositionX(7f);

            // The line widens from 0.1 to 1.4 scale as the fill grows.
            m_heartLine.transform.LocalScaleX(Mathf.Lerp(0.1f, 1.4f, m_mapHeartFront.fillAmount));

            // The hour field is fixed text; only minutes and seconds come from the remaining time.
            m_CountDown.text = ("00:" + minite.ToString("D2") + ":" +
                                      second.ToString("D2"));
            m_MessageLabel.text = String.Format(Localization.Get("NoMoreHeart"));
            if (m_heartMaxBoard.gameObject.activeSelf)
            {
                RefreshHeartDisplay();
            }
        }
        else if (!m_heartMaxBoard.gameObject.activeSelf)
        {
            // Hearts reached max while the recovering board was still up.
            RefreshHeartDisplay();
        }
        // Shadow labels copy the main labels every frame, including when hearts are full and the
        // countdown is not updated.
        m_CountDownShadow.text = m_CountDown.text;
        m_heartNum.text = HeartManager.HeartCount.ToString();
        m_heartNumShadow.text = HeartManager.HeartCount.ToString();
        #endregion
    }

    /// <summary>
    /// Shows the video offer only when hearts are exactly zero, no heart item is owned, coins are
    /// at most 400, at most 5 videos were watched here, the placement can play and the user is not
    /// a Payer. For example, with 401 coins the video button stays hidden.
    /// </summary>
    void RefreshADBtn()
    {
        m_showAD = false;
        if (HeartManager.HeartCount == HeartManager.MaxHeartCount || 
            GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart) > 0 ||
            GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts) > 0 ||
            LocalUser.Current.Coins > 400 || WatchVideoCount > 5)
        {
            m_showAD = false;
        }
        else if (GlobalVars.Ads.CanPlayVideo(heartVideoId) && LocalUser.Current.GetPayLevel() != PayLevel.Payer && HeartManager.HeartCount == 0)            
        {
            m_showAD = true;
        }
        // When offered, the JellyJam text depends on the same day-old stamp as the video callback:
        // one wording when the infinite-heart grant is due, another for the one-heart reward.
        if (m_showAD)
        {
            m_watchVideoBtn.gameObject.SetActive(true);
            m_adBoard.gameObject.SetActive(false);

            if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
            {
                DateTime time = DateTime.Now;
                string key = "firstViewHeartAd";
                if ((time - new DateTime(DB.GetLong(key, DateTime.MinValue.Ticks))).TotalDays >= 1)
                {
                    GetChildComponent<UILabel>("WatchVideoText").text = Localization.Get("UIWatchVideoClick1");
                }
                else
                {
                    GetChildComponent<UILabel>("WatchVideoText").text = Localization.Get("UIWatchVideoClick");
                    GetChildComponent<UILabel>("VideoBtnTxt").text = Localization.Get("UIWatchAdToGetHeart");
                }
            }
        }
        else
        {
            m_watchVideoBtn.gameObject.SetActive(false);
            // Without the video, the ad board shows only when the heart cap is 5.
            if (HeartManager.MaxHeartCount == 5)
            {
                m_adBoard.gameObject.SetActive(true);
            }
            else
            {
                m_adBoard.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs on every show and resets the particle and ask-friend widgets, since the window instance
    /// is reused.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        m_getHeartParticle.gameObject.SetActive(false);
        m_askfriendBtn.gameObject.SetActive(false);
        m_AskFriendLabel.gameObject.SetActive(false);

        RefreshADBtn();

        RefreshHeartDisplay();
        // GlobalVars.NoMoreHeartState gates the statistics, so repeated shows count once until the
        // flag is cleared elsewhere. Each case counts whether the player had a heart item, or else
        // more coins than the one-heart item's price.
        if(HeartManager.HeartCount == 0)
        {
            if(!GlobalVars.NoMoreHeartState)
            {
                GlobalVars.NoMoreHeartState = true;
                if(GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart) > 0 ||
                    GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts) > 0)
                {
                    LocalUser.Current.GameStatistics.NoHeartWithItemCount ++;
                }
                else if(LocalUser.Current.Coins > GameUserItemManager.Instance.GetItem(PurchasedItem.Item_AddOneHeart).ItemData.Price)
                {
                    LocalUser.Current.GameStatistics.NoHeartWithCoinsCount ++;
                }

            }

            if (GameEnviroment.Instance.EnableGA)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("UI:NoMoreHeart Pop");
                AnalyticsEvent.Custom("UI:NoMoreHeart Pop");
            }
            
            // An extra event records the case where no video is offered, coins are below the
            // one-heart price and no heart item is owned.
            if (GameEnviroment.Instance.EnableGA &&
                !m_showAD && 
                LocalUser.Current.Coins < CapsConfig.GameItems[(int)PurchasedItem.Item_AddOneHeart].Price)
            {
                int num = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart);
                num += GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts);
                if (num == 0)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("UI:MoreHeart Pop and No Coins and Items");
                    AnalyticsEvent.Custom("UI:MoreHeart Pop and No Coins and Items");
                }
            }
        }
    }

    /// <summary>
    /// After the hide effect on the map, further map popups are queued. With no hearts, the gift
    /// bag is requested first, then the challenge popup, and the activity popup only if no
    /// challenge popped.
    /// </summary>
    public override void OnHideEffectPlayOver()
    {
        base.OnHideEffectPlayOver();
        if (GlobalVars.CurAppFlow == TAppFlow.Map)
        {
            if(HeartManager.HeartCount <= 0) //we need ask gift bag first
            {
                MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);                            
                if(!MapPopManager.PopStartChallengeFromNormalGame())
                {
                    MapPopManager.PopActivite();
                }
            }
            else
            {
                MapPopManager.PopActivite();
            }
        }
    }
}
