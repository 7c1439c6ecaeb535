/*
 * Three popup windows. UIGiftGuide tracks a group of four consecutive stages and fills a progress
 * bar toward a gift box. OnShow lays out the four stage markers, OnShowEffectPlayOver animates the
 * newly finished stage into the box, and OnUpdate fills the bar; when the bar is full with a
 * reward pending, the box moves to the centre. Tapping the box fills the reward board through
 * RefreshGift, and the OK, video and double buttons grant half the configured values through
 * GetReward. State between showings lives in the DB keys GiftGuidStage, GiftGuidProgress and
 * GetGiftGuidReward. UIGiftTime shows a timed gift bag offer whose countdown closes the popup at
 * zero, and UIHeartFull only closes itself.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIGiftGuide : UIWindow {

    Transform m_itemBoard;
    GameRewards m_rewards;
    Animation m_centerAnim;
    Animation m_bottomAnim;
    Animation m_topAnim;
    ShowSimpleUIEffect m_bottomEffect;
    TweenScale m_scale;
    UIButton m_btOK;
    UIButton m_doubleBtn;
    UIButton m_videoBtn;
    UIButton m_btClose;
    TweenAlpha m_darkAlpha;
    UISprite m_finger;
    UIButton m_boxBtn;
    /// <summary>
    /// Assigned only under the JellyJam skin in OnCreate; for other skins it stays null and null is
    /// what the ad calls receive.
    /// </summary>
    string giftvideoId;

    UIGroupTransform m_groupTrans;
    UISprite m_boxProgress;
    TweenScale m_boxScale;
    TweenScale m_bigBoxScale;
    TweenAlpha m_itemAlpha;

    bool canGetGift;
    bool m_hasPlayEnd = false;
    /// <summary>
    /// Last stage number of the current four-stage group, read from DB with a default of 4; the
    /// markers cover m_guidStage-3 through m_guidStage, so a value of 8 shows stages 5 to 8.
    /// </summary>
    int m_guidStage;
    /// <summary>
    /// While true, OnUpdate grows the bar's fill toward m_targetProgress, which moves in quarter
    /// steps from 0 to 1, one per stage slot.
    /// </summary>
    bool m_refreshProgress;
    float m_targetProgress;

    int animNum = -1;
    #region implemented abstract members of UIWindow

    public override void OnCreate()
    {
        base.OnCreate();
        m_itemBoard = GetChildComponent<Transform>("ItemPosBoard");
        m_centerAnim = GetChildComponent<Animation>("Center");
        m_bottomAnim = GetChildComponent<Animation>("LevelAni");
        m_topAnim = GetChildComponent<Animation>("TopAni");
        m_bottomEffect = GetChildComponent<ShowSimpleUIEffect>("GiftBoard");
        m_btOK = GetChildComponent<UIButton>("BtOK");
        m_videoBtn = GetChildComponent<UIButton>("BtVideo");
        m_darkAlpha = GetChildComponent<TweenAlpha>("Dark");
        m_finger = GetChildComponent<UISprite>("Finger");
        m_boxBtn = GetChildComponent<UIButton>("BackroundBox");
        m_doubleBtn = GetChildComponent<UIButton>("BtnDouble");
        m_boxProgress = GetChildComponent<UISprite>("GiftProgress");
        m_groupTrans = GetChildComponent<UIGroupTransform>("DoublePanel");
        m_boxScale = GetChildComponent<TweenScale>("GiftBox");
        m_itemAlpha = GetChildComponent<TweenAlpha>("ItemAnimBoard");
        m_bigBoxScale = GetChildComponent<TweenScale>("BoxBoard");
        m_btClose = GetChildComponent<UIButton>("BtClose");
        // Closing grants nothing and leaves GetGiftGuidReward untouched, so NeedGetReward still
        // reports the reward as pending afterwards.
        AddChildComponentMouseClick("BtClose", () => {
            if (GameEnviroment.Instance.EnableGA) {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("GiftGuid:Close");
            }
            HideWindow(false);
        });

        AddChildComponentMouseClick("BtOK", () => {
            // Adding 4 moves to the next group of four stages, e.g. 4 becomes 8, and RefreshGift
            // then picks GuideRewards[1]. The pending flag is cleared and the buttons disabled
            // before the grant, so a second tap cannot claim again.
            DB.SetInt("GiftGuidStage", m_guidStage + 4);
            DB.SetInt("GetGiftGuidReward", 0);
            m_btOK.isEnabled = false;
            if (m_doubleBtn != null)
            {
                m_doubleBtn.isEnabled = false;
            }

            GetReward(0.5f);
            m_boxProgress.fillAmount = 0;
        });

        // This button only becomes visible after a first claim, via the delayed branch in
        // GetReward, so it does not advance GiftGuidStage. The reward is granted only in the
        // ShowVideo callback, but the bar is emptied right away.
        AddChildComponentMouseClick("BtVideo", () => {
            
            DB.SetInt("GetGiftGuidReward", 0);
            m_btOK.isEnabled = false;
            if (m_videoBtn != null)
            {
                m_videoBtn.isEnabled = false;
            }

            if (m_doubleBtn != null)
            {
                m_doubleBtn.isEnabled = false;
            }
            if (GameEnviroment.Instance.EnableGA) {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GiftBox");
                UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:GiftBox");
            }
            GlobalVars.Ads.ShowVideo(() => {
                GetReward(0.5f);
            }, giftvideoId);
            m_boxProgress.fillAmount = 0;
        });

        // Like BtOK, except the grant waits for the ShowGiftAd callback, while the stage advance
        // and the bar reset happen before the ad plays.
        AddChildComponentMouseClick("BtnDouble", () => {
            DB.SetInt("GiftGuidStage", m_guidStage + 4);
            DB.SetInt("GetGiftGuidReward", 0);
            m_btOK.isEnabled = false;
            if (m_doubleBtn != null)
            {
                m_doubleBtn.isEnabled = false;
            }

            m_boxProgress.fillAmount = 0;
            if (GameEnviroment.Instance.EnableGA) {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GiftBox");
                UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:GiftBox");
            }
            GlobalVars.Ads.ShowGiftAd(() => {
                GetReward(0.5f);
            }, giftvideoId);
        });

        // Disabled first so the box opens once per showing; OnShow enables it again. Under
        // JellyJam a video also plays, if one can, with no callback, so the reward does not depend
        // on it.
        AddChildComponentMouseClick("BackroundBox", () => {
            m_boxBtn.isEnabled = false;
            if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:GiftBox");
                    UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:GiftBox");
                }
                if (GlobalVars.Ads.CanPlayVideo(giftvideoId))
                   GlobalVars.Ads.ShowVideo(null, giftvideoId);
            }

            // The big box scales out and deactivates when finished; EventDelegate.Set means
            // repeated opens do not stack the handler.
            m_bigBoxScale.direction = AnimationOrTween.Direction.Forward;
            m_bigBoxScale.ResetToBeginning();
            m_bigBoxScale.PlayForward();
            EventDelegate.Set(m_bigBoxScale.onFinished, () => {
                m_bigBoxScale.gameObject.SetActive(false);
            });
            // Must run before any claim button, because GetReward walks the m_rewards that
            // RefreshGift assigns.
            RefreshGift();
            m_itemAlpha.transform.gameObject.SetActive(true);
            m_itemAlpha.direction = AnimationOrTween.Direction.Forward;
            m_itemAlpha.ResetToBeginning();
            m_itemAlpha.PlayForward();

        });

        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            giftvideoId = "giftBox";
        }

        // In wide mode the whole window is shrunk to 80 percent.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Closing this window also hides the shared UIMask and turns the UIRetry buttons back on.
        UIWindowManager.Singleton.GetUIWindow<UIMask>().HideWindow(true);
        UIWindowManager.Singleton.GetUIWindow<UIRetry>().ActivieButtons();
    }

    public bool NeedGetReward()
    {
        // The flag is set to 1 in OnShowEffectPlayOver when the fourth slot's stage is the
        // finished one, and reset to 0 by each claim button.
        return DB.GetInt("GetGiftGuidReward") > 0;
    }

    /// <summary>
    /// Grants each reward in m_rewards scaled by sale and truncated to int; with the 0.5 every
    /// caller passes, a Value of 25 gives 12. The analytics call receives the product before
    /// truncation.
    /// </summary>
    void GetReward(float sale = 1f)
    {

        int index = 1;
        foreach (GameRewards.RewardValue item in m_rewards.Items) {
            // Board slots are named Item1, Item2 and so on in the same order RefreshGift filled
            // them, so each fly effect starts from its own icon.
            Transform flyTrans = m_itemBoard.FindComponent<Transform>("Item" + index);
            if (item.Type == GameRewardType.Gold ) {
                PaymentManager.CoinsEvent = "GiftGuide";
                PaymentManager.GetInstance().AddCoins((int)(item.Value * sale), true);
                if (GameEnviroment.Instance.EnableGA) {

                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Coins", item.Value * sale, "StartGuide" , "Stage" + GlobalVars.CurStageNum);
                }

                HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, flyTrans, (int)(item.Value * sale));

            } else if (item.Type == GameRewardType.Item) {
                GameUserItemManager.ItemEvent = "GiftGuide";
                GameUserItemManager.Instance.AddItem(item.ItemId, (int)(item.Value * sale), item.TimeLimit);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, item.ItemId.ToString().Replace("_", string.Empty), item.Value * sale, "StartGuide" , "Stage" + GlobalVars.CurStageNum);
                }

                HudManager.Instance.PlayFlyItem(item.ItemId, flyTrans, (int)(item.Value * sale));

            } else if (item.Type == GameRewardType.PetPoint) {
               
                PetManager.Singleton.AddPetPoint((int)(item.Value * sale));
                if (GameEnviroment.Instance.EnableGA) {                    
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "PetPoint", item.Value * sale, "StartGuide", "Stage" + GlobalVars.CurStageNum);
                }
                HudManager.Instance.PlayFlyEffect(HudFlyEffect.PetPoint, flyTrans, (int)(item.Value * sale));
            }

            index++;
        }

        // After 1.5 seconds the map or retry window plays its effect. JellyJam closes outright.
        // Otherwise the video button is still enabled after an OK or double claim, and if a gift
        // ad is available, OK is swapped for the video and close buttons to offer another claim.
        // In every other case the window hides.
        Timer.AddDelayFunc(1.5f, () => {


            if (GlobalVars.CurAppFlow == TAppFlow.Map) {
                UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowEffect();
            }
            else if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal) {
                UIWindowManager.Singleton.GetUIWindow<UIRetry>().ShowEffect();
            }

            if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
            {
                if (m_doubleBtn != null)
                    m_doubleBtn.gameObject.SetActive(false);

                HideWindow(false);
            }
            else
            {

                if (m_videoBtn == null)
                {
                    HideWindow(false);
                    return;
                }
                if (m_videoBtn.isEnabled)
                {
                    if (GlobalVars.Ads.IsGiftAdAvailable(giftvideoId))
                    {
                        m_videoBtn.gameObject.SetActive(true);
                        m_btOK.gameObject.SetActive(false);
                        m_btClose.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (GameEnviroment.Instance.EnableGA)
                        {
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("GiftGuid:NoAd");
                        }

                        HideWindow(false);

                    }

                }
                else
                {
                    HideWindow(false);
                }
            }
        });

    }

    /// <summary>
    /// Same effect pulse as the delayed tail of GetReward, followed by an unconditional hide.
    /// </summary>
    void FlyEndCallback()
    {
        if (GlobalVars.CurAppFlow == TAppFlow.Map) {
            UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowEffect();
        }
        else if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal) {
            UIWindowManager.Singleton.GetUIWindow<UIRetry>().ShowEffect();
        }

        HideWindow(false);
    }

    /// <summary>
    /// The window object persists between showings, so every button and flag is reset here.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        GetChildComponent<Transform>("Center").gameObject.SetActive(false);
        GetChildComponent<Transform>("Bottom").gameObject.SetActive(true);
        m_guidStage = DB.GetInt("GiftGuidStage", 4);
        canGetGift = false;
        if (m_videoBtn != null)
        {
            m_videoBtn.isEnabled = true;
            m_videoBtn.gameObject.SetActive(false);
        }
        // The window is made once, so a claim's disabled buttons are turned back on for the next box.
        m_btOK.isEnabled = true;
        m_boxBtn.isEnabled = true;
        if (m_doubleBtn != null)
        {
            m_doubleBtn.isEnabled = true;
        }
        m_btOK.gameObject.SetActive(true);
        if (m_btClose != null)
            m_btClose.gameObject.SetActive(false);
        // A reward still pending from an earlier showing sets the target to full and starts the
        // fill, so OnUpdate reaches the box sequence again.
        if (DB.GetInt("GetGiftGuidReward") == 1) {
            m_targetProgress = 1;
            m_refreshProgress = true;
            HudManager.Instance.SetShowItem(true, true, false, false, false, false, false, false);
        }

        // Slot i shows stage m_guidStage-3+i; with 8 stored, Level1 to Level4 read 5, 6, 7 and 8.
        for (int i = 0; i < 4; i++)
        {

            int stage = m_guidStage - (3 - i);

            Transform t = GetChildComponent<Transform>("Level" + (i + 1));
            UILabel label = t.FindComponent<UILabel>("Num");
            UISprite point = t.FindComponent<UISprite>("Bg");
            label.text = stage.ToString();

            // StageStars is indexed by stage-1 because stage numbers start at 1. Stages not yet
            // below the finished count show the not-open sprite.
            if (stage < LocalUser.Current.FinishedStageCount)
            {
                point.spriteName = "MapPointStar" + LocalUser.Current.StageStars[stage - 1];
            }
            else
            {
                point.spriteName = "MapPoint_NotOpen";
            }

            // For the stage equal to FinishedStageCount, GiftGuidProgress 0 means its animation
            // already ran, so its star and slot fraction are applied at once, e.g. slot i=2 gives
            // 0.75. Otherwise the marker stays unlit for OnShowEffectPlayOver to animate.
            if (stage == LocalUser.Current.FinishedStageCount)
            {
                if (DB.GetInt("GiftGuidProgress") == 0)
                {
                    m_targetProgress = (i + 1) / 4f;
                    point.spriteName = "MapPointStar" + LocalUser.Current.StageStars[stage - 1];
                    canGetGift = false;
                }
                else
                {
                    canGetGift =  true;
                   
                }
            }

        }
    }

    /// <summary>
    /// Runs after the show animation and animates only the just-finished stage, and only while
    /// GiftGuidProgress is 1. When that stage sits in the fourth slot, the reward is marked pending
    /// before the animation starts.
    /// </summary>
    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();

        m_guidStage = DB.GetInt("GiftGuidStage", 4);
        for (int i = 0; i < 4; i++)
        {

            // The for-loop variable is shared by every closure in C#, so the slot index is copied
            // for the nested callbacks to use.
            int tmpIndex = i;
            int stage = m_guidStage - (3 - i);

            Transform t = GetChildComponent<Transform>("Level" + (i + 1));
            UISprite point = t.FindComponent<UISprite>("Bg");

            if (stage == LocalUser.Current.FinishedStageCount && DB.GetInt("GiftGuidProgress") == 1)
            {
                if (tmpIndex == 3)
                {
                    DB.SetInt("GetGiftGuidReward", 1);
                    HudManager.Instance.SetShowItem(true, true, false, false, false, false, false, false);
                }

                canGetGift = true;
                   
                Vector2 from = UIToolkits.GetUIObjectScreenPos(t, CurCamera);
                Vector2 to = UIToolkits.GetUIObjectScreenPos(m_boxScale.transform, CurCamera);

                // Declared before the call so the completion callback can reach the transform that
                // AddTweenerAnim returns and update its sprite.
                Transform attach = null;

                attach = FlyEffectManager.Singleton.AddTweenerAnim("GiftGuidChange", t, () => {

                    attach.FindComponent<UISprite>("Bg").spriteName = "MapPointStar" + LocalUser.Current.StageStars[stage - 1];
                    point.spriteName = "MapPointStar" + LocalUser.Current.StageStars[stage - 1];

                    FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, "EndRewardEffect", "GiftGuidFly",
               from, to, 0, 0, () => {

                   // Resetting the flag stops the animation from replaying on the next showing,
                   // where OnShow then lights this marker directly.
                   DB.SetInt("GiftGuidProgress", 0);
                   m_targetProgress = (tmpIndex + 1) / 4f;

                   m_boxScale.direction = AnimationOrTween.Direction.Forward;
                   m_boxScale.ResetToBeginning();
                   m_boxScale.PlayForward();
                   // Earlier handlers are cleared so finishing the box pulse only starts the bar
                   // fill toward the new target.
                   m_boxScale.onFinished.Clear();
                   EventDelegate.Set(m_boxScale.onFinished, () => {
                       m_refreshProgress = true;
                   });
               });
                }); 
            }
           
        }
    }

    /// <summary>
    /// Setting the flag to 1 makes OnShow leave the finished stage unlit and OnShowEffectPlayOver
    /// animate it into the box.
    /// </summary>
    public void SetGiftGuidProgress()
    {
        DB.SetInt("GiftGuidProgress", 1);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_refreshProgress)
        {
            // The fill grows by 2 per second, so a quarter step takes 0.125 s and a full bar 0.5
            // s. If the target is below the current fill, the first frame passes the check and
            // snaps down to the target.
            m_boxProgress.fillAmount += Time.deltaTime * 2;
            if (m_boxProgress.fillAmount >= m_targetProgress)
            {
                m_refreshProgress = false;
                m_boxProgress.fillAmount = m_targetProgress;

                // Only a full bar with a pending reward continues. The centre panel shows, the
                // background darkens, and the small box flies to the big box button, which appears
                // at full scale on arrival and waits for the tap handled in OnCreate.
                if (m_targetProgress == 1 && DB.GetInt("GetGiftGuidReward") == 1)
                {
                    GetChildComponent<Transform>("Center").gameObject.SetActive(true);
                    m_darkAlpha.ResetToBeginning();
                    m_darkAlpha.direction = AnimationOrTween.Direction.Forward;
                    m_darkAlpha.PlayForward();

                    Vector2 from = UIToolkits.GetUIObjectScreenPos(m_boxScale.transform, CurCamera);
                    Vector2 to = UIToolkits.GetUIObjectScreenPos(GetChildComponent<Transform>("BackroundBox"), CurCamera);

                    FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UIBoardSpriteOnUI, "Pic-GuideBox-GiftBox", "GiftBoxFly",
                from, to, 0f, 0, () => {
                    m_bigBoxScale.transform.localScale = Vector3.one;
                    m_bigBoxScale.transform.gameObject.SetActive(true);
                });

                    m_bottomEffect.HideEffect(null);
                }
            }
        }
    }

    /// <summary>
    /// This overload only logs the effect name after calling the base.
    /// </summary>
    public override void OnShowEffectPlayOver(string effectName)
    {
        base.OnShowEffectPlayOver(effectName);
        Debug.Log(effectName);
    }

    public override void OnHideEffectPlayOver()
    {
        base.OnHideEffectPlayOver();
        // The reward board is hidden again so the next showing reveals items only after the box is
        // tapped.
        m_itemAlpha.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks the reward set for the current group as GuideRewards[m_guidStage/4 - 1], so 4 maps to
    /// index 0 and 12 to index 2. With an empty list it returns early and m_rewards keeps its
    /// earlier value.
    /// </summary>
    void RefreshGift()
    {
        if (CustomConfig.GuideRewards.Count == 0 )
            return;
        Debug.Log("GuideRewards lenth = " + CustomConfig.GuideRewards.Count);
        m_rewards = CustomConfig.GuideRewards[(m_guidStage / 4) - 1];

        for (int i = 0; i < 4; i++)
        {
            // All four slots are hidden first, so a set with fewer items leaves no stale icons
            // from an earlier set.
            UIToolkits.FindComponent<Transform>(m_itemBoard, "Item" + (i + 1)).gameObject.SetActive(false);
            UIToolkits.FindComponent<Transform>(m_itemBoard, "Num" + (i + 1)).gameObject.SetActive(false);
        }

        // Shifts the row so the visible icons stay centred: four items sit at -190 and one at 0.
        // Any other count leaves the position as it was.
        if (m_rewards.Items.Count == 4)
        {
            m_itemBoard.LocalPositionX(-190);
        }
        else if (m_rewards.Items.Count == 3)
        {
            m_itemBoard.LocalPositionX(-125);
        }
        else if (m_rewards.Items.Count == 2)
        {
            m_itemBoard.LocalPositionX(-65);
        }
        else if (m_rewards.Items.Count == 1)
        {
            m_itemBoard.LocalPositionX(0);
        }


        for (int i = 0; i < m_rewards.Items.Count; i++)
        {
            GameRewards.RewardValue rewardValue = m_rewards.Items[i];
            UISprite item = UIToolkits.FindComponent<UISprite>(m_itemBoard, "Item" + (i + 1));
            item.gameObject.SetActive(true);
            UILabel num = UIToolkits.FindComponent<UILabel>(m_itemBoard, "Num" + (i + 1));
            num.gameObject.SetActive(true);
            
            if (rewardValue.Type == GameRewardType.Gold)
            {
                item.spriteName = "BoxGold";
            }
            else if (rewardValue.Type == GameRewardType.PetPoint)
            {
                item.spriteName = "BoxPetPoint";
            }
            else if (rewardValue.Type == GameRewardType.Item)
            {
                item.spriteName = rewardValue.ItemId.ToString();
            }
            
            // Shows half the configured value, truncated, matching what GetReward grants with sale
            // 0.5; 25 displays as 12.
            num.text = ((int)(rewardValue.Value * 0.5f)).ToString();
        }
    }
    #endregion
    }

    /// <summary>
    /// Offer window for the static timeBag, which must be assigned before the window is shown,
    /// since OnShow and the pay button read it directly.
    /// </summary>
    public class UIGiftTime : UIWindow
    {

        TimeSpan m_timeBagCountDown;
        DateTime m_timeBagExpireDate;
        UILabel m_countDown;

        public static GiftBag timeBag;
    
        Transform body;
        #region implemented abstract members of UIWindow

        public override void OnCreate()
        {
            base.OnCreate();

            // Screens shorter than 1136 units shrink the window proportionally, e.g. a height of
            // 960 gives about 0.845; taller screens keep scale 1.
            float scale = BaseApplication.BaseSingleton.Height / 1136f;
            if (scale < 1)
             mUIObject.transform.localScale = new Vector3(scale, scale, scale);

            DateTime festivalDate;
            // A festival selects Body2 and otherwise Body1. Every later lookup goes through body,
            // so only the chosen layout is filled in.
            if (GlobalVars.IsFestival(out festivalDate))
            {
                GetChildComponent<Transform>("Body1").gameObject.SetActive(false);
                body = GetChildComponent<Transform>("Body2");
            }
            else
            {
                GetChildComponent<Transform>("Body2").gameObject.SetActive(false);
                body = GetChildComponent<Transform>("Body1");            
            }

            body.gameObject.SetActive (true);
            m_countDown =  body.FindComponent<UILabel>("TimeCountDown");

            body.AddChildComponentMouseClick("PayBtn", () => {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("GiftBag:TryToBuy_"+ timeBag.Name, timeBag.PayPrice);
                }

                PaymentManager.GetInstance().CartType = "UIGift";
                UIWindowManager.Singleton.GetUIWindow<UIStore>().BuyGiftBag(timeBag.Id, null);
                
            });

            body.AddChildComponentMouseClick("CancelBtn", () => {
               LoginState.Instance.ClosePopUpWindow(true,false);
            });
        }

        public override void OnShow()
        {
            base.OnShow();

            // Expiry ticks are read from DB only while the field is MinValue. OnUpdate sets it
            // back to MinValue on expiry, so the next showing reloads it.
            if (m_timeBagExpireDate == DateTime.MinValue)
            {
                m_timeBagExpireDate = new DateTime(DB.GetLong("TimeBagExpireDate"));
            }
            if (m_countDown != null )
            {
                m_countDown.gameObject.SetActive(false);
            }

            m_countDown.gameObject.SetActive(true);
            m_countDown.transform.localScale = Vector3.one;

            body.FindComponent<UISprite>("Img1").spriteName = "Coins" + timeBag.PayIndex + "_1";
            body.FindComponent<UISprite>("Img2").spriteName = "Coins" + timeBag.PayIndex + "_1";
            body.FindComponent<UILabel>("PackageGold").text = "x " + timeBag.Rewards.Items[0].Value.ToString();
            body.FindComponent<UILabel>("TotalGold").text = "x" + timeBag.Rewards.Items.Sum(p=>p.Value).ToString();
            // The ratio of PayPrice to Price is formatted by the P specifier as a percentage.
            body.FindComponent<UILabel>("Sale").text = (timeBag.PayPrice / timeBag.Price).ToString("P");
            body.FindComponent<UILabel>("PayTxt").text =  PaymentManager.GetInstance().GetPaymentSubItem(timeBag.PayIndex).PriceStr;
            body.FindComponent<Transform>("RemoveADS").gameObject.SetActive(GlobalVars.Ads.HasBuyRemoveAds);
            body.FindComponent<Transform>("HeartMax").gameObject.SetActive(HeartManager.MaxHeartCount == 5);
        }

        /// <summary>
        /// On hide, the expiry is handed to the HUD's m_giftCountDownTime, so the countdown can
        /// continue outside this window.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            ((CookyHudManager)HudManager.Instance).m_giftCountDownTime = m_timeBagExpireDate;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // The countdown ticks only while the label is active and an expiry is known. When the
            // remaining seconds reach 0, the flag and expiry are cleared and the popup closes.
            if (m_countDown != null && m_countDown.gameObject.activeSelf && m_timeBagExpireDate != DateTime.MinValue)
            {
                m_countDown.text = (m_timeBagExpireDate - GlobalVars.TimeNow).ToString();
                long seconds = 0;
                bool isMinuteOnly = false;
                m_countDown.text = StringHelper.GetTimeCountDownString(GlobalVars.TimeNow, m_timeBagExpireDate, out seconds, out isMinuteOnly);
                if (seconds == 0)
                {
                    m_flyTime = false;
                    m_timeBagExpireDate = DateTime.MinValue;
                    BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
                }
            }
        }

        #endregion


        /// <summary>
        /// Static, so shared by every instance; the countdown sets it to false when the bag
        /// expires.
        /// </summary>
        public static bool m_flyTime = false;
    }

    /// <summary>
    /// Both buttons close the popup through the same LoginState call; OnUpdate adds nothing beyond
    /// the base.
    /// </summary>
    public class UIHeartFull : UIWindow
    {


        #region implemented abstract members of UIWindow

        public override void OnCreate()
        {
            base.OnCreate();


            AddChildComponentMouseClick("CloseBtn", () => {
                LoginState.Instance.ClosePopUpWindow(true , false);
            });

            AddChildComponentMouseClick("BackBtn", () => {
                LoginState.Instance.ClosePopUpWindow(true, false);
            });
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        #endregion

    }
