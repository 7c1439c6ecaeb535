/*
 * Drives the pre-stage popup, which shows the stage number, earned stars, collect targets, three
 * pre-game item slots and a rewarded-video gift offer. OnCreate caches child widgets by name and
 * wires the click handlers, and it must run before OnShow or OnUpdate, which use those cached
 * fields. Each OnShow loads stage data for the normal, riddle or festival flow, picks the
 * companion bottom and tip windows, sets up the boards, then redraws the items and collect
 * targets. Item choices are written into GlobalVars.StartStageItem, and the close button clears
 * them. m_hasClickPlay blocks close, item and play clicks from the moment Play is pressed until
 * the next OnShow.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIStageInfo : UIWindow
{
    private UIButton m_playBtn;
    /// <summary>
    /// Hidden on every OnShow; it is shown again only by the star fly-in callback once the stage
    /// has three or more stars.
    /// </summary>
    private Transform m_starFlashTrans;

    /// <summary>
    /// Set by OnPlayClicked and reset in OnShow; while it is true, the close button, the item
    /// buttons and Play all ignore clicks.
    /// </summary>
    private bool m_hasClickPlay = false;

    /// <summary>
    /// SetUpBottomUI picks this on each OnShow, and null means no bottom window; ChangeBottom can
    /// swap it while the popup is open.
    /// </summary>
    private UIWindow m_popBottom;               //弹出的下层窗口
    /// <summary>
    /// SetTipWindow chooses this window, and it is shown and hidden along with this popup.
    /// </summary>
    private UIWindow m_popTipWindow;

    /// <summary>
    /// These three slot arrays run in parallel with m_items, so index i always refers to the same
    /// item slot; m_horns marks the stars that have not been earned.
    /// </summary>
    private UILabel[] m_itemNumLabels = new UILabel[3];
    private UIButton[] m_itemButtons = new UIButton[3];
    private UISprite[] m_horns = new UISprite[3];

    /// <summary>
    /// OnShow fills the slots as PlusStep, AddEatColor and AddBomb, in slots 0 to 2, and the gift
    /// and time-limit logic relies on that order.
    /// </summary>
    private PurchasedItem[] m_items = new PurchasedItem[3];
    /// <summary>
    /// Each slot's checkbox sprite, which RefrushItems switches between CheckBg, CheckSelect and
    /// CheckSelectFree.
    /// </summary>
    private UISprite[] m_itemState = new UISprite[3];
    private UIButton m_adBtn;
    private Transform m_giftTips;
    private UILabel m_giftCountDown;

    private UISprite m_titleImg;

    private UISprite m_activityTitleImg;

    private Transform m_riddleUI;
    private float m_lastWatchAdTime;

    private Transform m_targetBoard;

    private ShowSimpleUIEffect m_stageInfoEffect;

    /// <summary>
    /// Four target icons; OnShow fills the first m_collectcount of them in order and lays them out
    /// by that count.
    /// </summary>
    private Transform[] m_collectTarget = new Transform[4];

    /// <summary>
    /// Cooldown in seconds between gift videos, set from the pay level in RefreshGiftAD and read by
    /// the OnUpdate countdown.
    /// </summary>
    private int m_adInterval;

    private Transform activityStarsPanel;
    private Transform activityStarsBoard;

    /// <summary>
    /// Number of colors with a nonzero goal, which bounds the collect-target fly-in in
    /// OnShowEffectPlayOver.
    /// </summary>
    private int m_collectcount;
    /// <summary>
    /// Stars earned on the shown stage, set in OnShow and read when the star animation plays.
    /// </summary>
    private int m_starCount;

    /// <summary>
    /// Empty unless the skin is JellyJam; both ShowVideo and CanPlayVideo receive this same value.
    /// </summary>
    private string videoId = string.Empty;

    /// <summary>
    /// Looks up every widget once by its child name and registers the click handlers, then creates
    /// the rank and gift-guide windows so that SetUpBottomUI can later fetch them by type.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();

        m_playBtn = GetChildComponent<UIButton>("PlayBtn");

        m_starFlashTrans = GetChildComponent<Transform>("StarFlash");
        m_targetBoard = GetChildComponent<Transform>("TargetBoard");

        m_stageInfoEffect = GetChildComponent<ShowSimpleUIEffect>("StageBoard");
        m_titleImg = GetChildComponent<UISprite>("WindowTitle");
        m_activityTitleImg = GetChildComponent<UISprite>("ActivityTitle");

        m_giftTips = GetChildComponent<Transform>("GiftTips");
        m_giftCountDown = GetChildComponent<UILabel>("GiftCountDown");

        activityStarsPanel = GetChildComponent<Transform>("ActivityStarPanel");
        activityStarsBoard = GetChildComponent<Transform>("ActivityStarBoard");
        // Child names use 1-based suffixes such as Item1Btn. All three buttons share OnUseItem,
        // which works out its slot from UIButton.current.
        for (int i = 0; i < 3; i++)
        {
            m_itemNumLabels[i] = GetChildComponent<UILabel>("Item" + (i + 1) + "Cost");
            m_itemButtons[i] = GetChildComponent<UIButton>("Item" + (i + 1) + "Btn");
            m_itemState[i] = GetChildComponent<UISprite>("State" + (i + 1));
            AddChildComponentMouseClick("Item" + (i + 1) + "Btn", OnUseItem);
            m_horns[i] = GetChildComponent<UISprite>("Horn" + (i + 1));
        }

        // Collect targets start hidden, and the fly-in reveals them after the StageBoard effect
        // finishes.
        for (int j = 0; j < 4; j++)
        {
            m_collectTarget[j] = GetChildComponent<Transform>("TargetItem" + (j + 1));
            m_collectTarget[j].transform.gameObject.SetActive(false);
        }

        AddChildComponentMouseClick("CloseBtn", () =>
        {
            // Once Play is pressed, closing is ignored, so the selected items cannot be wiped
            // while the game is starting.
            if (m_hasClickPlay) return;

            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);

            // Clears all three selected start items so that a choice made for this stage does not
            // carry into another one.
            for (int i = 0; i < 3; i++)
            {
                GlobalVars.StartStageItem[i] = PurchasedItem.None;
            }

            // When festival mode is closed from inside a game, control returns to the festival
            // map.
            if (FestivalManager.Instance.isFestivalMode
                && BaseApplication.BaseSingleton.mCurGameState is GameState)
            {
                FestivalManager.Instance.ShowFestivalMap();
            }

        });
        AddChildComponentMouseClick("PlayBtn", OnPlayClicked);

        m_adBtn = GetChildComponent<UIButton>("AdBtn");
        AddChildComponentMouseClick("AdBtn", AdBtnClicked);

        UIWindowManager.Singleton.CreateWindow<UIRankBottom>();

        UIWindowManager.Singleton.CreateWindow<UIGiftGuide>();

        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            videoId = "freeItem";
        }

        // In wide mode the whole popup is scaled to 80%.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // The countdown runs only while its label is active; RefreshGiftAD decides which gift
        // widgets show.
        if (m_giftCountDown.gameObject.activeSelf)
        {
            // Remaining seconds equal the interval minus the whole seconds elapsed since the last
            // gift watch. With an interval of 180 and 100.7 s elapsed, the division of ticks gives
            // 100, so t is 80.
            long t = m_adInterval - (System.DateTime.Now.Ticks - LocalUser.Current.LastWatchGiftTick) / TimeSpan.TicksPerSecond;
            // Integer division makes t step once per second, and the offer is refreshed in the
            // second at -1; a countdown still showing past it (a stall or pause skipped that
            // second) is refreshed too.
            if (t == -1 || (t < 0 && m_giftTips.gameObject.activeSelf)) //刷新可以看视频
            {
                RefreshGiftAD();
                return;
            }
            
            // Shows minutes and seconds, each padded to two digits; for example, t = 80 displays
            // as 01:20.
            m_giftCountDown.text = string.Format("{0:D2}:{1:D2}", t / 60, t % 60);
        }
    }

    /// <summary>
    /// Stores the watch time both in memory and under a DB key before the video plays, so the
    /// cooldown is measured from the click and survives a restart.
    /// </summary>
    private void AdBtnClicked()
    {
        LocalUser.Current.LastWatchGiftTick = System.DateTime.Now.Ticks;
        DB.SetLong("LastWatchGiftTickL", LocalUser.Current.LastWatchGiftTick);
        GlobalVars.Ads.ShowVideo(() =>
        {
            // Picks a slot from 0 to 2, because the integer Range excludes its upper bound.
            int itemIndex = UnityEngine.Random.Range(0, 3);

            // If the picked slot already holds the subscription's free item, the pick moves to
            // slot 0 or 2 with equal odds.
            if (SubscribeManager.Instance.IsRewardItem() && m_items[itemIndex] == SubscribeManager.Instance.RewardStageItem)
            {
                int index = UnityEngine.Random.Range(0, 2);
                if (index == 0)
                {
                    itemIndex = 0;
                }
                else
                {
                    itemIndex = 2;
                }
            }

            // AddEatColor sits in slot 1, so while its time limit is active, a pick of slot 1
            // always moves to slot 0 or 2.
            if (ItemTimeLimitManager.Instance.IsItemLimitActive(PurchasedItem.ItemPreGame_AddEatColor)
                && m_items[itemIndex] == PurchasedItem.ItemPreGame_AddEatColor)
            {
                int index = UnityEngine.Random.Range(0, 2);
                if (index == 0)
                {
                    itemIndex = 0;
                }
                else
                {
                    itemIndex = 2;
                }
            }

            // A locked item falls back to the first unlocked slot.
            if (GlobalVars.CurStageNum < CapsConfig.GameItems[(int) m_items[itemIndex]].UnLockStage + 1)
            {
                // Scans the slots in order, treating a slot as unlocked when CurStageNum >
                // UnLockStage. With UnLockStage 5, stage 5 is locked and stage 6 is not. If no
                // slot is unlocked, the locked pick stays.
                for (int i = 0; i < 3; i++)
                {
                    if (GlobalVars.CurStageNum >= CapsConfig.GameItems[(int) m_items[i]].UnLockStage + 1)
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }

            // Shows the localized name of the chosen item. Only the confirm callback logs
            // analytics, grants the item, redraws that slot and updates the pay score.
            UIMessageBox.Show(string.Format(Localization.Get("TxtGetFreeItemByAD"),
                Localization.Get("ItemName" + (int) m_items[itemIndex])),
                true, () =>
                {
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        if (GlobalVars.CurAppFlow == TAppFlow.Map)
                        {
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:Watch GiftVideo",null);
                            UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:Watch GiftVideo",null);
                        }
                        else
                        {
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:Watch GiftVideo Riddle",null);
                            UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:Watch GiftVideo Riddle",null);
                        }
                    }

                    // Makes the slot a free item and clears any paid selection on it, so
                    // RefrushItems draws it with CheckSelectFree and the count label hidden.
                    GlobalVars.FreeStartStageItem = m_items[itemIndex];
                    GlobalVars.StartStageItem[itemIndex] = PurchasedItem.None;
                    RefrushItems(itemIndex);
                    LocalUser.Current.ChangePayScore(PayScores.WatchGiftVideo, 0);
                }, "UIMessageTitle");
        }, videoId);
    }

    /// <summary>
    /// Toggles one slot's item for the next stage, and opens the purchase window when none of that
    /// item is owned.
    /// </summary>
    public void OnUseItem()
    {
        if (m_hasClickPlay) return;

        // Finds the slot whose button raised the click by matching UIButton.current against
        // m_itemButtons.
        int itemIndex = Array.IndexOf(m_itemButtons, UIButton.current);
        // A slot whose UnLockStage is above the player's available stage count is locked, unless
        // developer mode is on.
        if (CapsConfig.GameItems[(int)m_items[itemIndex]].UnLockStage > LocalUser.Current.StageAvailableCount
            && !GlobalVars.DeveloperMode)
        {
            return;
        }

        // Slots made free by a gift video, a subscription or an active time limit cannot be
        // toggled; RefrushItems draws them as already selected.
        if (GlobalVars.FreeStartStageItem != PurchasedItem.None
            && m_items[itemIndex] == GlobalVars.FreeStartStageItem)
        {
            return;
        }

        if (SubscribeManager.Instance.IsRewardItem()
            && SubscribeManager.Instance.RewardStageItem == m_items[itemIndex])
        {
            return;
        }

        if (ItemTimeLimitManager.Instance.IsItemLimitActive(PurchasedItem.ItemPreGame_AddEatColor)
                && m_items[itemIndex] == PurchasedItem.ItemPreGame_AddEatColor)
        {
            return;
        }

        // Flips the slot between the item and None, so a second click removes the choice.
        if (GlobalVars.StartStageItem[itemIndex] == PurchasedItem.None)
        {
            GlobalVars.StartStageItem[itemIndex] = m_items[itemIndex];                        
        }
        else
        {
            GlobalVars.StartStageItem[itemIndex] = PurchasedItem.None;
        }

        RefrushItems(itemIndex);

        // This check runs after the toggle in either direction. With a count of zero it records
        // the item and the PreGame source, then pops up UIGetItem over the game state.
        int itemCount = GameUserItemManager.Instance.GetItemCount(m_items[itemIndex]);
        if (itemCount == 0)
        {
            GlobalVars.UsingItem = m_items[itemIndex];
            PaymentManager.GetInstance().CartType = "UIPreGame";
            PaymentManager.CoinsEvent = "PreGame";

            GameUserItemManager.ItemEvent = "PreGame";
            
            BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UIGetItem>());
        }
    }

    /// <summary>
    /// Redraws slot i. The three free cases are checked first and return early, showing
    /// CheckSelectFree with no count; otherwise the slot's lock state and owned count decide how it
    /// looks.
    /// </summary>
    private void RefrushItems(int i)
    {
        if (GlobalVars.FreeStartStageItem != PurchasedItem.None 
            && GlobalVars.FreeStartStageItem == m_items[i])
        {
            m_itemNumLabels[i].gameObject.SetActive(false);
            m_itemState[i].spriteName = "CheckSelectFree";
            m_itemState[i].MakePixelPerfect();
            return;
        }

        if (SubscribeManager.Instance.IsRewardItem()
            && SubscribeManager.Instance.RewardStageItem == m_items[i])
        {
            m_itemNumLabels[i].gameObject.SetActive(false);
            m_itemState[i].spriteName = "CheckSelectFree";
            m_itemState[i].MakePixelPerfect();
            return;
        }

        if (ItemTimeLimitManager.Instance.IsItemLimitActive(PurchasedItem.ItemPreGame_AddEatColor)
                && m_items[i] == PurchasedItem.ItemPreGame_AddEatColor)
        {
            m_itemNumLabels[i].gameObject.SetActive(false);
            m_itemState[i].spriteName = "CheckSelectFree";
            m_itemState[i].MakePixelPerfect();
            return;
        }

        // The owned count is read before the lock check, because it decides both the label text
        // and the checkbox sprite below.
        int itemCount = GameUserItemManager.Instance.GetItemCount(m_items[i]);
        m_itemNumLabels[i].text = itemCount.ToString();

        // A slot is unlocked when UnLockStage < StageAvailableCount; with UnLockStage 5, six
        // available stages unlock it. An unlocked button uses the sprite named after the enum
        // member.
        if (CapsConfig.GameItems[(int)m_items[i]].UnLockStage < LocalUser.Current.StageAvailableCount
            || GlobalVars.DeveloperMode)
        {
            m_itemButtons[i].enabled = true;
            m_itemButtons[i].normalSprite = Enum.GetName(typeof(PurchasedItem), m_items[i]);
        }
        else
        {
            m_itemButtons[i].normalSprite = "ItemPreGame_Locked";
            m_itemButtons[i].enabled = false;
        }

        // The label first reads "+" for buying more; when items are owned it is overwritten with
        // the count.
        m_itemState[i].gameObject.SetActive(true);
        m_itemNumLabels[i].gameObject.SetActive(true);
        m_itemNumLabels[i].text = "+";

        // With 2 owned, an unselected slot shows "2" on CheckBg and a selected one hides the label
        // and shows CheckSelect. With none owned, it shows "+" on CheckBg.
        if (itemCount > 0)
        {
            m_itemNumLabels[i].text = itemCount.ToString();
            if (GlobalVars.StartStageItem[i] == PurchasedItem.None)
            {
                m_itemNumLabels[i].gameObject.SetActive(true);
                m_itemState[i].spriteName = "CheckBg";                
            }
            else
            {
                m_itemNumLabels[i].gameObject.SetActive(false);
                m_itemState[i].spriteName = "CheckSelect";
            }           
            m_itemState[i].MakePixelPerfect();
        }
        else
        {
            m_itemState[i].spriteName = "CheckBg";
            m_itemState[i].MakePixelPerfect();
        }
    }

    /// <summary>
    /// Only acts when cloud login succeeded outside the riddle flows, and only if the current
    /// bottom window is a UIRankBottom.
    /// </summary>
    public void RefreshFriendsRank()
    {
        if (CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess 
            && GlobalVars.CurAppFlow != TAppFlow.RiddleScreen 
            && GlobalVars.CurAppFlow != TAppFlow.GameMode_Riddle)
        {
            UIRankBottom rankBottom = m_popBottom as UIRankBottom;
            if (rankBottom != null)
            {
                rankBottom.RefreshFriendsRank();
            }
        }
    }

    /// <summary>
    /// ShowEffect and HideEffect switch the whole popup object on or off.
    /// </summary>
    public void ShowEffect()
    {
        mUIObject.gameObject.SetActive(true);
    }
    
    public void HideEffect()
    {
        mUIObject.gameObject.SetActive(false);
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
    }

    /// <summary>
    /// After the StageBoard effect, each filled collect target flies in and is revealed in its
    /// callback. Then each earned star flies in, delayed i × 0.15 s so they arrive one by one.
    /// </summary>
    public override void OnShowEffectPlayOver(string effectName)
    {
        base.OnShowEffectPlayOver(effectName);

        if (effectName == "StageBoard")
        {
            for (int i = 0; i < m_collectcount; i++)
            {
                // Copies the loop index so each callback reveals its own target instead of the
                // final value of i.
                int ix = i;
                FlyEffectManager.Singleton.AddTweenerAnim("UICollectTarget", m_collectTarget[i], () =>
                {
                    m_collectTarget[ix].transform.gameObject.SetActive(true);
                });
            }

            // The flash appears with each star's callback, but only when the count is three or
            // more.
            if (m_starCount > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    UISprite star = GetChildComponent<UISprite>("Star" + (i + 1));
                    
                    if (m_starCount > i)
                    {
                        FlyEffectManager.Singleton.AddTweenerAnim("StageInfoStar1", star.transform, i * 0.15f, () =>
                        {
                            star.gameObject.SetActive(true);
                            if (m_starCount >= 3)
                                m_starFlashTrans.gameObject.SetActive(true);
                        });
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// m_popBottom must be non-null here. The new window is shown only in the old window's hide
    /// callback, but m_popBottom points at it right away.
    /// </summary>
    public void ChangeBottom(UIWindow window)
    {
        m_popBottom.HideWindow(() =>
        {
            window.ShowWindow();
        });
        m_popBottom = window;
    }
    /// <summary>
    /// Chooses the bottom window; festival mode and the riddle flows get none. Online, at most 12
    /// available stages gives the gift guide when it is enabled, the stage is at most 12 and
    /// JumpGiftGuide is unset, and otherwise gives the rank window. More than 29 available with an
    /// active time stage gives UITimeStage, and anything else gives the rank window.
    /// </summary>
    private void SetUpBottomUI()
    {
        // Cleared first, so every path that assigns nothing leaves no bottom window.
        m_popBottom = null;

        if (FestivalManager.Instance.isFestivalMode)
        {
            return;
        }

        if (CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
        {
            if (GlobalVars.CurAppFlow != TAppFlow.RiddleScreen
                && GlobalVars.CurAppFlow != TAppFlow.GameMode_Riddle)
            {
                if (LocalUser.Current.StageAvailableCount <= 12)
                {
                    if (GameEnviroment.Instance.OpenGiftGuide && GlobalVars.CurStageNum <= 12 && !DB.HasKey("JumpGiftGuide"))
                    {
                        m_popBottom = UIWindowManager.Singleton.GetUIWindow<UIGiftGuide>();
                    }
                    else
                    {
                        m_popBottom = UIWindowManager.Singleton.GetUIWindow<UIRankBottom>();
                    }
                }
                else if (LocalUser.Current.StageAvailableCount > 29 && TimeStageManager.Instance.Active)
                {
                    m_popBottom = UIWindowManager.Singleton.GetUIWindow<UITimeStage>();
                }
                else
                {
                    m_popBottom = UIWindowManager.Singleton.GetUIWindow<UIRankBottom>();
                }
            }
            else
            {
                m_popBottom = null;
            }
        }
        else
        {
            // Offline, the gift guide instead needs the GuideRewardLevel key, and the time stage
            // needs more than 30 available stages; every other case gets no window. For example,
            // 30 available stages offline gives none, while online with an active time stage it
            // gives UITimeStage.
            if (GlobalVars.CurAppFlow != TAppFlow.RiddleScreen
                && GlobalVars.CurAppFlow != TAppFlow.GameMode_Riddle)
            {
                if (LocalUser.Current.StageAvailableCount <= 12)
                {
                    if (GameEnviroment.Instance.OpenGiftGuide && GlobalVars.CurStageNum <= 12 && DB.HasKey("GuideRewardLevel"))
                    {
                        m_popBottom = UIWindowManager.Singleton.GetUIWindow<UIGiftGuide>();
                    }
                    else
                    {
                        m_popBottom = null;
                    }
                }
                else if (LocalUser.Current.StageAvailableCount > 30)
                {
                    if (TimeStageManager.Instance.Active)
                    {
                        m_popBottom = UIWindowManager.Singleton.GetUIWindow<UITimeStage>();
                    }
                    else
                    {
                        m_popBottom = null;
                    }
                }
                else
                {
                    m_popBottom = null;
                }
            }
        }
    }
    
    /// <summary>
    /// The order matters here: the companion windows are picked first and shown only at the end,
    /// and stage data loads before the label, star and item code that reads it.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();        

        // Both companion windows are re-chosen on every show, because login state, flow and
        // progress can change between shows.
        SetUpBottomUI();
        SetTipWindow();

        GlobalVars.Ads.HideBanner();

        // Festival and riddle stage data is always rebuilt.
        if (FestivalManager.Instance.isFestivalMode)
        {
            GlobalVars.CurStageData = StageData.CreateStageData();
            GlobalVars.CurStageData.LoadCurrentFestivalStage();
        }
        else if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen 
            || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
        {
            GlobalVars.CurStageData = StageData.CreateStageData();
            GlobalVars.CurStageData.LoadCurrentRiddleStage();
        }
        else if (GlobalVars.CurStageData == null
            || GlobalVars.CurStageData.LoadedStageNum != GlobalVars.CurStageNum)
        {
            // A normal stage is reloaded only when no data exists or the loaded stage number
            // differs, so reopening the same stage reuses the data.
            GlobalVars.CurStageData = StageData.CreateStageData();
            GlobalVars.CurStageData.LoadCurrentStage();
        }

        RefreshGiftAD();

        // Reaching two available stages advances the starter tutorial step.
        if (LocalUser.Current.StageAvailableCount == 2)
        {
            GlobalVars.InvokeStarterStep(StarterStep.Stage2Clicked);
        }

        // Re-enables the close, item and Play clicks that the last Play press blocked.
        m_hasClickPlay = false;

        if (GlobalVars.CurStageData != null)
        {
            // Riddles show their sub-level name and festivals their stage id. Simplified Chinese
            // spells the stage number in Chinese numerals, and everything else uses the plain
            // number.
            var levelLabel = GetChildComponent<UILabel>("StageLabel");

            if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen
                || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            {
                levelLabel.text = Localization.Get("RiddleLevel" + RiddleManager.Singleton.CurSubLevel);
            }
            else if (FestivalManager.Instance.isFestivalMode)
            {
                levelLabel.text = string.Format(Localization.Get("UILevel"), FestivalManager.Instance.GetCurrentStageId());
            }
            else if (GameEnviroment.Instance.CurLanguage == Language.SimplifiedChinese)
            {
                levelLabel.text = string.Format(Localization.Get("UILevel"), StringHelper.GetChineseNumber(GlobalVars.CurStageNum));
            }
            else
            {
                levelLabel.text = string.Format(Localization.Get("UILevel"), GlobalVars.CurStageNum);
            }
        }

        m_playBtn.pixelSnap = true;

        // A stage counts as hard when any HardStages entry has its number; riddle flows never use
        // the hard layout.
        if (GlobalVars.CurAppFlow != TAppFlow.RiddleScreen
            && GlobalVars.CurAppFlow != TAppFlow.GameMode_Riddle
            && CapsConfig.HardStages.Count(p => p.StageNum == GlobalVars.CurStageNum) > 0)
        {
            if (!FestivalManager.Instance.isFestivalMode)
            {
                // The non-festival hard layout uses StarBoard1, the difficult title and the devil
                // play sprite.
                GetChildComponent<Transform>("StarBoard").gameObject.SetActive(false);
                GetChildComponent<Transform>("StarBoard1").gameObject.SetActive(true);
                UIToolkits.SetActive(activityStarsBoard, false);
                m_titleImg.gameObject.SetActive(true);
                if(m_activityTitleImg != null)
                    m_activityTitleImg.gameObject.SetActive(false);
                m_titleImg.spriteName = "title-difficult";
                m_playBtn.normalSprite = "btn-play-devil";
                SetRiddleVisible(false);
                if(GameEnviroment.Instance.CurSkin == SkinName.DessertCrush)
                    GetChildComponent<UISprite>("WindowBg").spriteName = "BoardMain";
            }    
            else
            {
                // A hard festival stage uses the activity star board and activity title, and
                // resets the title and play sprites to their normal names.
                UIToolkits.SetActive(activityStarsBoard, true);
                GetChildComponent<Transform>("StarBoard").gameObject.SetActive(false);
                GetChildComponent<Transform>("StarBoard1").gameObject.SetActive(false);
                m_titleImg.spriteName = "BoardTitleLevel";
                m_playBtn.normalSprite = "BtnPlay";
                m_titleImg.gameObject.SetActive(false);
                if (m_activityTitleImg != null)
                    m_activityTitleImg.gameObject.SetActive(true);
                if(GlobalVars.CurAppFlow == TAppFlow.RiddleScreen
                    || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                    SetRiddleVisible(true);
                else            
                    SetRiddleVisible(false);
                if(GameEnviroment.Instance.CurSkin == SkinName.DessertCrush)
                    GetChildComponent<UISprite>("WindowBg").spriteName = "BoardStart";
            }
                                    
        }
        else
        {                   
            // On a normal stage, festival mode still switches to the activity board and title;
            // otherwise the regular StarBoard and level title show.
            if(FestivalManager.Instance.isFestivalMode)
            {
                UIToolkits.SetActive(activityStarsBoard, true);
                GetChildComponent<Transform>("StarBoard").gameObject.SetActive(false);
                GetChildComponent<Transform>("StarBoard1").gameObject.SetActive(false);
                m_titleImg.gameObject.SetActive(false);
                if(m_activityTitleImg != null)
                    m_activityTitleImg.gameObject.SetActive(true);
            } 
            else
            {
                UIToolkits.SetActive(activityStarsBoard, false);
                GetChildComponent<Transform>("StarBoard").gameObject.SetActive(true);
                GetChildComponent<Transform>("StarBoard1").gameObject.SetActive(false);
                m_titleImg.gameObject.SetActive(true);
                m_titleImg.spriteName = "BoardTitleLevel";
                if(m_activityTitleImg != null)
                    m_activityTitleImg.gameObject.SetActive(false);
            }
            
            m_playBtn.normalSprite = "BtnPlay";

            if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen 
                || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                SetRiddleVisible(true);
            else
                SetRiddleVisible(false);
            
            if(GameEnviroment.Instance.CurSkin == SkinName.DessertCrush)
                GetChildComponent<UISprite>("WindowBg").spriteName = "BoardStart";
        }
        // The DessertCrush skin keeps the title's authored size; every other skin resizes it to
        // its sprite.
        if (GameEnviroment.Instance.CurSkin != SkinName.DessertCrush)
        {
            m_titleImg.MakePixelPerfect();
        }

        // Reset here so the flash reappears only through the three-star fly-in.
        m_starFlashTrans.gameObject.SetActive(false);

        // Star arrays are indexed from 0 while ids and stage numbers start at 1, hence the "- 1".
        // Stage 7 reads StageStars[6].
        m_starCount = 0;
        if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen 
            || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            m_starCount = LocalUser.Current.RiddleStars[RiddleManager.Singleton.GetCurrentRiddleId() - 1];
        else if (FestivalManager.Instance.isFestivalMode)
        {
            m_starCount = FestivalManager.Instance.CurrentActivity.GetStageStars(FestivalManager.Instance.GetCurrentStageId() - 1);
        }else
            m_starCount = LocalUser.Current.StageStars[GlobalVars.CurStageNum - 1];
        
        // Festival mode swaps to the activity star panel. Earned stars are turned on and their
        // horns hidden, while unearned stars only have their renderer turned off and keep a
        // visible horn.
        if(FestivalManager.Instance.isFestivalMode)
        {
            UIToolkits.SetActive(activityStarsPanel, true);
            GetChildComponent<Transform>("StarPanel").gameObject.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                UISprite star = GetChildComponent<UISprite>("ActivityStar" + (i + 1));
                
                if (m_starCount > i)
                {
                    star.gameObject.SetActive(true);
                    star.enabled = true;
                    if(m_horns[i] != null)
                        m_horns[i].gameObject.SetActive(false);
                }                    
                else
                {          
                    star.enabled = false;
                    if(m_horns[i] != null)
                        m_horns[i].gameObject.SetActive(true);
                }
            }
        }
        else
        {
            UIToolkits.SetActive(activityStarsPanel, false);
            GetChildComponent<Transform>("StarPanel").gameObject.SetActive(true);
            // The same star and horn rule applies to the regular panel, using the Star1 to Star3
            // children.
            for (int i = 0; i < 3; i++)
            {
                UISprite star = GetChildComponent<UISprite>("Star" + (i + 1));
                
                if (m_starCount > i)
                {
                    star.gameObject.SetActive(true);
                    star.enabled = true;
                    if(m_horns[i] != null)
                        m_horns[i].gameObject.SetActive(false);
                }                    
                else
                {          
                    star.enabled = false;
                    if(m_horns[i] != null)
                        m_horns[i].gameObject.SetActive(true);
                }
            }
        }
        // Item slots and collect targets are built only when stage data loaded.
        if (GlobalVars.CurStageData != null)
        {
            UISprite item1Icon = GetChildComponent<UISprite>("Item1Icon");
            // The slot order is fixed each show; RefrushItems then redraws every slot from the
            // current selection and owned counts.
            m_items[0] = PurchasedItem.ItemPreGame_PlusStep;
            m_items[1] = PurchasedItem.ItemPreGame_AddEatColor;
            m_items[2] = PurchasedItem.ItemPreGame_AddBomb;


            item1Icon.spriteName = m_items[0].ToString();

            for (int i = 0; i < 3; i++)
            {
                RefrushItems(i);
            }

            // collectColor

            m_collectcount = 0;
            // Colors with a zero goal are packed out. With CollectCount {5, 0, 3}, targets 0 and 1
            // get colors 0 and 2 and m_collectcount becomes 2. The loop indexes m_collectTarget by
            // color, so CollectCount may hold at most four entries.
            for (int i = 0; i < GlobalVars.CurStageData.CollectCount.Length; i++)
            {
                m_collectTarget[i].transform.gameObject.SetActive(false);
                // Colors with a zero goal are skipped; the others fill targets 0 to m_collectcount-1.
                if (GlobalVars.CurStageData.CollectCount[i] == 0) continue;
                m_collectcount++;
                UISprite collectTargetIcon = m_collectTarget[m_collectcount - 1].transform.GetComponent<UISprite>();
                collectTargetIcon.spriteName = GameUitil.CollectColorToIcon(GlobalVars.CurStageData.CollectColors[i], false);
            }
            // The targets are centered on x = 0: one sits at 0, two at ±35, three at −70, 0 and
            // 70, and four at ±35 and ±100.
            if (m_collectcount == 1)
            {
                m_collectTarget[0].localPosition = new Vector3(0, 0, 0);
            }
            if (m_collectcount == 2)
            {
                m_collectTarget[0].localPosition = new Vector3(-35, 0, 0);
                m_collectTarget[1].localPosition = new Vector3(35, 0, 0);
            }
            if (m_collectcount == 3)
            {
                m_collectTarget[0].localPosition = new Vector3(-70, 0, 0);
                m_collectTarget[1].localPosition = new Vector3(0, 0, 0);
                m_collectTarget[2].localPosition = new Vector3(70, 0, 0);
            }
            if (m_collectcount == 4)
            {
                m_collectTarget[0].localPosition = new Vector3(-100, 0, 0);
                m_collectTarget[1].localPosition = new Vector3(-35, 0, 0);
                m_collectTarget[2].localPosition = new Vector3(35, 0, 0);
                m_collectTarget[3].localPosition = new Vector3(100, 0, 0);
            }
        }

        // Companion windows are shown last, after the stage data and layout are ready.
        if (m_popBottom != null)
        {
            m_popBottom.ShowWindow();
           
        }

        if (m_popTipWindow != null)
        {
            m_popTipWindow.ShowWindow();
        }

        // The rank refresh runs after the bottom window is shown, and does nothing unless that
        // window is the rank board.
        RefreshFriendsRank();
    }

    /// <summary>
    /// Resets the gift widgets to the target board, then decides between the ad button, the
    /// countdown tips, or neither.
    /// </summary>
    private void RefreshGiftAD()
    {
        m_adBtn.gameObject.SetActive(false);
        m_targetBoard.gameObject.SetActive(true);
        m_giftTips.gameObject.SetActive(false);

        // The cooldown is 1800 s for PayTrender, 3600 s for Payer, 0 for Normal and 180 s for any
        // other level.
        if (LocalUser.Current.GetPayLevel() == PayLevel.PayTrender)
        {
            m_adInterval = 1800;
        }
        else if (LocalUser.Current.GetPayLevel() == PayLevel.Payer)
        {
            m_adInterval = 3600;
        }
        else if (LocalUser.Current.GetPayLevel() == PayLevel.Normal)
        {
            m_adInterval = 0;
        }
        else
        {
            m_adInterval = 180;
        }

        // Stays false for any flow other than Map, GameMode_Normal or RiddleScreen, so those flows
        // get no offer.
        bool canPlayRewardAD = false;

        // On the map or in normal play, the offer needs no free item granted yet, a stage above 40
        // (unless a test or no-interval flag is set) and a playable video.
        if (GlobalVars.CurAppFlow == TAppFlow.Map || GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal)
        {
            canPlayRewardAD = GlobalVars.FreeStartStageItem == PurchasedItem.None && 
                (GlobalVars.CurStageNum > 40 || GameEnviroment.Instance.TestAD || GameEnviroment.Instance.DisableRewardedVideoIntervalControll) 
                && GlobalVars.Ads.CanPlayVideo(videoId);
        }
        else if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen)
        {
            // The riddle screen has no stage gate, only the free-item and video checks.
            canPlayRewardAD = GlobalVars.FreeStartStageItem == PurchasedItem.None && GlobalVars.Ads.CanPlayVideo(videoId);
        }

        if (canPlayRewardAD)
        {
            // With interval control disabled, the button shows at once and the cooldown is
            // ignored.
            if (GameEnviroment.Instance.DisableRewardedVideoIntervalControll)
            {
                m_adBtn.gameObject.SetActive(true);
                m_targetBoard.gameObject.SetActive(false);
            }
            else
            {
                // Players whose pay score is at or below NormalScore get the button once the
                // cooldown passes, and the countdown tips until then. For example, with Payer's
                // 3600 s and 3000 s elapsed, they see the tips.
                if (LocalUser.Current.PayScore <= CapsConfig.Instance.PayScoresMap[PayScores.NormalScore].val)
                {
                    if ((System.DateTime.Now.Ticks - LocalUser.Current.LastWatchGiftTick)/TimeSpan.TicksPerSecond > m_adInterval)
                    {
                        m_adBtn.gameObject.SetActive(true);
                        m_targetBoard.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_giftTips.gameObject.SetActive(true);
                        m_adBtn.gameObject.SetActive(false);
                        m_targetBoard.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Higher-score players get no tips; the button simply appears after the
                    // cooldown.
                    if ((System.DateTime.Now.Ticks - LocalUser.Current.LastWatchGiftTick)/TimeSpan.TicksPerSecond > m_adInterval)
                    {
                        m_adBtn.gameObject.SetActive(true);
                        m_targetBoard.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// While in the game state, closing returns to the map in normal mode. In riddle mode it does
    /// so only when the riddle window isn't visible.
    /// </summary>
    public override void OnCloseWindow()
    {
        base.OnCloseWindow();

        if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Game)
        {
            if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal)
            {
                GameState.Instance.BackToMap();
            }

            if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle 
                && !UIWindowManager.Singleton.IsVisible<UIRiddle>())
            {
                GameState.Instance.BackToMap();
            }
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Companion windows and the mask are hidden together with this popup.
        if (m_popBottom != null)
        {
            m_popBottom.HideWindow(true);
        }

        if (m_popTipWindow != null)
        {
            m_popTipWindow.HideWindow(true);
        }

        UIWindowManager.Singleton.GetUIWindow<UIMask>().HideWindow(true);
    }

    /// <summary>
    /// Starts the stage, either loading from the main map or restarting in place when a game is
    /// already running.
    /// </summary>
    private void OnPlayClicked()
    {
        if (m_hasClickPlay) return;
        // Set before anything else, so repeated taps cannot start the stage twice.
        m_hasClickPlay = true;

        if (GameEnviroment.Instance.EnableGA)
        {
            if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen 
                || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink,
                    "Heart", 1.0f, "InRiddle", "PlayRiddle", null);
            }
            else
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink,
                    "Heart", 1.0f, "InGame", "PlaySingleGame", null);
            }

            // When more than 29 stages are available, time-stage analytics are logged, plus a
            // second event while the time stage is active.
            if (LocalUser.Current.StageAvailableCount > 29)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("TimeStage:PlayStage", null);
                if (TimeStageManager.Instance.Active)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("TimeStage:PlayStage2", null);
                    UnityEngine.Analytics.AnalyticsEvent.Custom("TimeStage:PlayStage2", null);
                }
            }
        }

        if (GameEnviroment.Instance.CurSkin == SkinName.FruitBlast)
        {
            // For FruitBlast, reaching 13 and 31 available stages each sends a one-time event. The
            // DB flag keyed by skin and stage count keeps it from firing again.
            if (LocalUser.Current.StageAvailableCount == 13 && DB.GetInt(string.Format("{0}_Stage{1}", SkinName.FruitBlast, LocalUser.Current.StageAvailableCount)) == 0)
            {
                AppsFlyer.trackEvent("af_complete_registration", "1");
                Facebook.Unity.FB.LogAppEvent("EVENT_NAME_COMPLETED_TUTORIAL");

                DB.SetInt(string.Format("{0}_Stage{1}", SkinName.FruitBlast, LocalUser.Current.StageAvailableCount), 1);
            }

            if (LocalUser.Current.StageAvailableCount == 31 && DB.GetInt(string.Format("{0}_Stage{1}", SkinName.FruitBlast, LocalUser.Current.StageAvailableCount)) == 0)
            {
                AppsFlyer.trackEvent("af_achievement_unlocked", "1");
                Facebook.Unity.FB.LogAppEvent("EVENT_NAME_UNLOCKED_ACHIEVEMENT");

                DB.SetInt(string.Format("{0}_Stage{1}", SkinName.FruitBlast, LocalUser.Current.StageAvailableCount), 1);
            }
        }

        // Outside festival mode the stage is entered through HeartManager; festival mode logs its
        // first-entry analytics instead.
        if (!FestivalManager.Instance.isFestivalMode)
        {
            HeartManager.EnterStage();
        }
        else
        {
            FestivalManager.Instance.FirstEnterAnalytics();
        }

        LocalUser.Current.GameStatistics.GetStageStatistics().StartPlay();

        UIWindowManager.Singleton.GetUIWindow<UIMask>().HideWindow(true);
       

        // Clears the item recorded by OnUseItem before it opened the purchase window.
        GlobalVars.UsingItem = PurchasedItem.None;

        if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Main)
        {
            // From the main state, input and music stop, and the loading screen switches to the
            // game state on the next frame and enters the game.
            EnableColliders(false);
            AudioController.StopMusic(1);

            HudManager.Instance.HideAllItem(false);
            UILoading.ShowLoading(() =>
            {
                BaseApplication.BaseSingleton.ChangeStateNextFrame(StateEnum.Game);
                CameraEffectManager.Singleton.EndBlurRapid();
                GlobalVars.EnterGame();
            });
            // The flow is set to its game mode here, so a riddle started from the riddle screen
            // becomes GameMode_Riddle and hides the riddle window.
            if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen
                || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            {
                UIWindowManager.Singleton.GetUIWindow<UIRiddle>().HideWindow(true);
                GlobalVars.CurAppFlow = TAppFlow.GameMode_Riddle;
            }
            else
            {
                GlobalVars.CurAppFlow = TAppFlow.GameMode_Normal;
                if (FestivalManager.Instance.isFestivalMode) FestivalManager.Instance.CloseFestivalMap();
            }
        }
        else
        {
            // Already in game, so the popup closes and GameLogic is reset with -1 and replays its
            // start effect for the current mode.
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(false,false);
            if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal)
            {
                GameLogic.Singleton.Init(-1);
                GameLogic.Singleton.PlayStartEffect();
                if (FestivalManager.Instance.isFestivalMode) FestivalManager.Instance.CloseFestivalMap();
            }
            else if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            {
                GameLogic.Singleton.Init(-1);
                GameLogic.Singleton.PlayStartEffect();
                UIWindowManager.Singleton.GetUIWindow<UIRiddle>().HideWindow(true);
            }
        }
    }

    /// <summary>
    /// Shows or hides the riddle panel.
    /// </summary>
    private void SetRiddleVisible(bool visible)
    {
        if (visible)
        {
            // The riddle prefab is created once, under StageBoard, at zero position and unit
            // scale, and reused afterwards; hiding it before creation does nothing.
            if (m_riddleUI == null)
            {
                GameObject go = Instantiate(Resources.Load("UIPerfab/UIStageInfoRiddle")) as GameObject;
                m_riddleUI = go.transform;
                m_riddleUI.parent = mUIObject.transform.Find("StageBoard");
                m_riddleUI.localPosition = Vector3.zero;
                m_riddleUI.localScale = Vector3.one;
            }

            m_riddleUI.gameObject.SetActive(true);
        }
        else
        {
            if (m_riddleUI != null)
            {
                m_riddleUI.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The chasing tip is chosen only while the chasing event is active in its GetBox state, on the
    /// player's furthest available stage, and outside festival mode.
    /// </summary>
    public void SetTipWindow()
    {
        if (ChasingManager.Instance.IsActive
            && ChasingManager.Instance.State == ChasingManager.ChasingState.GetBox
            && GlobalVars.CurStageNum == LocalUser.Current.StageAvailableCount 
            && !FestivalManager.Instance.isFestivalMode)
        {
            m_popTipWindow = UIWindowManager.Singleton.GetUIWindow<UIChasingTip>();
        }
        else
        {
            m_popTipWindow = null;
        }
    }
}
