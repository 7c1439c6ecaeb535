/*
 * Boots the match-3 game under Unity and drives it once booted. Init finds the cameras, scales the
 * loading panel, creates the first managers and starts the LoadingRes coroutine. That coroutine
 * builds the remaining subsystems in a fixed order, moves the loading bar and yields a frame
 * between stages. It calls LoadLocalData to fill LocalUser.Current, GlobalVars and several static
 * manager fields from the DB key-value store, seeding defaults for missing keys. When loading
 * ends, m_bLoadingFinished lets DoFixedUpdate start ticking the managers, and the pause and quit
 * hooks save statistics and pass lifecycle events to audio, social login and the ads SDK.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using kii;
using GameAnalyticsSDK.Wrapper;
using BestHTTP;
using Facebook.Unity;

/// <summary>
/// Application root for the game. The constructor admits one instance, and the shown code reaches
/// it through the static Singleton property.
/// </summary>
public class Match3Application : BaseApplication
{
    /// <summary>
    /// Set by the first constructed instance. Constructing a second instance throws before this
    /// could be overwritten.
    /// </summary>
    public static Match3Application Singleton { get; private set; }

    /// <summary>
    /// Cache for the instantiated GameArea, so LoadGameArea builds it only once.
    /// </summary>
    private GameObject m_gameArea;
    /// <summary>
    /// Overwritten in Init by GameObject.Find, so any value set in the inspector is replaced at
    /// startup.
    /// </summary>
    public GameObject m_loadingHead;
    public UISprite m_loadingBar;
    public GameObject m_firstTimeLabel;
    /// <summary>
    /// Holds the NGUIClip root that Init instantiates; Init copies its height settings from the
    /// game-area UIRoot.
    /// </summary>
    public GameObject ClipRoot;
    /// <summary>
    /// Becomes true only as the last step of LoadingRes. Until then DoFixedUpdate returns right
    /// after the base call, because most of the managers it ticks do not exist yet.
    /// </summary>
    protected bool m_bLoadingFinished = false;

    /// <summary>
    /// Captured in Init from the bar's width and the head's starting x, before SetLoadingProgress
    /// first moves the head.
    /// </summary>
    protected int loadingBarLength;
    protected float loadingStartX;

    /// <summary>
    /// Checkpoint counter that LoadLocalData raises from 0 to 12 as it goes. When LoadLocalData
    /// throws, LoadingRes puts the last value reached into an analytics event; a value of 4 means
    /// the failure came after the stage-count clamp and before the star arrays were summed.
    /// </summary>
    private int loadLocalDataStep = 0;

    protected static int loadingTick;

    /// <summary>
    /// Percentage from 0 to 100, written only through SetLoadingProgress.
    /// </summary>
    public static float LoadingProgress { get; set; }
    public bool LoadingFinished
    {
        get { return m_bLoadingFinished; }
        // The setter discards its value, so only LoadingRes, which writes the field directly,
        // changes what the getter returns.
        private set { }
    }

    /// <summary>
    /// The first instance registers itself as Singleton and calls CalcWH. Any later construction
    /// throws a plain Exception before CalcWH runs.
    /// </summary>
    public Match3Application()
    {
        if (Singleton == null)
        {
            Singleton = this;
        }
        else
        {
            throw new Exception();
        }

        CalcWH();
    }

    /// <summary>
    /// Maps the integer state id onto StateEnum. Login and Game get their default implementations;
    /// any other value returns null.
    /// </summary>
    protected override State DoCreateState(int statEnum)
    {
        switch ((StateEnum)statEnum)
        {
            case StateEnum.Login:
                return new LoginStateDefaultImpl();
            case StateEnum.Game:
                return new GameStateDefaultImpl();
        }
        return null;
    }

    /// <summary>
    /// Virtual hook that logs the exception message together with its stack trace.
    /// </summary>
    protected virtual void ExceptionProcessor(Exception e)
    {
        Debug.LogError("[Application Update] " + e.Message + " " + e.StackTrace);
    }

    /// <summary>
    /// The order matters: m_loadingBar and m_loadingHead must be assigned before StartCoroutine.
    /// The coroutine runs synchronously up to its first yield and immediately calls
    /// SetLoadingProgress(0), which dereferences the bar.
    /// </summary>
    public override void Init()
    {
        base.Init();

        GlobalVars.cameraGame = GameObject.Find("NGUIRootGameArea/Camera");
        GlobalVars.cameraUI = GameObject.Find("NGUIRootUI/CameraUI");

        // Scale loading panel.
        GameObject loadingPanel = GameObject.Find("LoadingPanel");
        // The panel is scaled against a 1136-unit reference height. For example, a height of 1920
        // gives a scale of about 1.69, and a height of 1136 leaves it at 1.
        float scale = BaseSingleton.Height / 1136.0f;
        loadingPanel.transform.localScale = new Vector3(scale, scale, 1);

        Application.runInBackground = true;

        // These objects are constructed only for their side effects. Later code reaches them
        // through their static Singleton or Instance accessors, for example
        // CountDownManager.Instance on the next lines.
        new UIWindowManager();

        new TextTable();
        new UIDrawer();
        new CountDownManager();
        CountDownManager.Instance.Load();

        m_loadingHead = GameObject.Find("LoadingHead");
        m_loadingBar = GameObject.Find("LoadingBar").GetComponent<UISprite>();
        
        // The bar's width and the head's x are read here, once, before any progress is applied.
        loadingBarLength = m_loadingBar.width;
        loadingStartX = m_loadingHead.transform.localPosition.x;

        GameEnviroment.Instance.ChannelName = GameEnviroment.Instance.GetChannelName();
        Debug.Log("ChannelName = " + GameEnviroment.Instance.ChannelName);

        Debug.Log("Sys Mem = " + SystemInfo.systemMemorySize);
        m_startAppTime = Time.realtimeSinceStartup;

        // Registers with DB the keys it should treat as encrypted. This happens before the
        // coroutine below reaches its first DB read, so LoadLocalData's reads of Coins, PetPoint
        // and the others go through the registered handling.
        DB.InitEncryptionField(new string[] {
            "Coins",
            "StageAvailableCount",
            "FinishedStageCount",
            "PetPoint",
            "CurMission",
            "CurMissionProgress",
            "ServerTimeToLocalInterval",
        });

        // Runs only as far as SetLoadingProgress(0) and the first yield. The clip root and audio
        // controller below are therefore created before any of the coroutine's later loading
        // steps.
        StartCoroutine(LoadingRes("a", "b"));

        // Copies the game-area root's manual, maximum and minimum heights, so the clip root scales
        // the same way on every screen.
        ClipRoot = Instantiate(Resources.Load("StartObjects/NGUIClip")) as GameObject;
        UIRoot gameArearoot = GameObject.Find("NGUIRootGameArea").GetComponent<UIRoot>();
        UIRoot clipRoot = ClipRoot.GetComponent<UIRoot>();
        clipRoot.manualHeight = gameArearoot.manualHeight;
        clipRoot.maximumHeight = gameArearoot.maximumHeight;
        clipRoot.minimumHeight = gameArearoot.minimumHeight;

        // CheckFirstRun later writes to AudioController.Instance, so this object must exist before
        // the coroutine reaches that step.
        Instantiate(Resources.Load("StartObjects/AudioController"));

    }

    /// <summary>
    /// Empty virtual hook for subclasses.
    /// </summary>
    public virtual void OnInit()
    {
    }

    /// <summary>
    /// Instantiates the color mask and the HUD under the UI center anchor. Assigning
    /// transform.parent keeps the world transform, so each child's local position is reset to zero
    /// and its scale to one. CameraEffectManager.Singleton must already exist; LoadingRes creates
    /// it just before progress reaches 64.
    /// </summary>
    public virtual void EnterLoading()
    {
        GameObject centerAnchor = GameObject.Find("NGUIRootUI/CenterAnchor");
        GameObject colorMaskSrc = Resources.Load("StartObjects/ColorMaskSprite") as GameObject;
        GameObject colorMask = GameObject.Instantiate(colorMaskSrc);
        colorMask.transform.parent = centerAnchor.transform;
        colorMask.transform.localPosition = new Vector3(0, 0, 0);
        colorMask.transform.localScale = new Vector3(1, 1, 1);
        colorMask.name = "ColorMaskSprite";

        CameraEffectManager.Singleton.SetColorMask(colorMask.GetComponent<UISprite>());

        GameObject hudObj = Resources.Load("UIPerfab/UIHud") as GameObject;
        GameObject hud = UnityEngine.GameObject.Instantiate(hudObj);
        hud.transform.parent = centerAnchor.transform;
        hud.transform.localPosition = new Vector3(0, 0, 0);
        hud.transform.localScale = new Vector3(1, 1, 1);
        hud.name = "UIHud";
    }

    /// <summary>
    /// Ticks the per-frame managers only after loading finishes. Managers created only outside
    /// FastEnter (CloudStore, ArchivementManager, RankManager, GiftBagManager) or otherwise
    /// optional are null-checked. FlyEffectManager, GameUserItemManager and InGameNoticeManager are
    /// not checked, because LoadingRes creates them on every path.
    /// </summary>
    protected override void DoFixedUpdate()
    {
        base.DoFixedUpdate();

        if (!m_bLoadingFinished)
            return;

        // FlyEffectManager's Update and FixedUpdate are both driven from this fixed step, in that
        // order.
        FlyEffectManager.Singleton.Update();
        FlyEffectManager.Singleton.FixedUpdate();

        GameUserItemManager.Instance.Update();

        if (CloudStore.Instance != null)
        {
            CloudStore.Instance.Update();
        }

        if (ArchivementManager.Instance != null)
        {
            ArchivementManager.Instance.Update();
        }

        InGameNoticeManager.Instance.Update();

        //rank update
        if (RankManager.Singleton != null)
        {
            RankManager.Singleton.Update();
        }

        WindowHelper.Update();

        if (SocialLoginManager.Instance != null)
        {
            SocialLoginManager.Instance.Update();
        }

        if (HudManager.Instance != null)
        {
            HudManager.Instance.Update();
        }

        // The gift-bag manager ticks only while it reports itself Active.
        if (GiftBagManager.Instance != null && GiftBagManager.Instance.Active)
        {
            GiftBagManager.Instance.Update();
        }

        if (CountDownManager.Instance != null)
        {
            CountDownManager.Instance.Update();
        }
    }

    /// <summary>
    /// Does nothing beyond the base call until GlobalVars.InitFinished is set. When the player
    /// quits with zero hearts, the code lowers the pay score and records which unused option they
    /// had. Items are checked before coins, so a player who holds heart items and also has enough
    /// coins counts only under DontUseHeartItemWhenNoHeart. Example: no heart items, 100 coins and
    /// a one-heart price of 50 increments DontUseGoldWhenNoHeart.
    /// </summary>
    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();

        if (GlobalVars.InitFinished == false)
            return;

        if (HeartManager.HeartCount == 0)
        {
            LocalUser.Current.ChangePayScore(PayScores.NoHeartQuit);
            if (GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart) > 0 ||
                GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts) > 0)
            {
                LocalUser.Current.GameStatistics.DontUseHeartItemWhenNoHeart++;
            }
            else if (LocalUser.Current.Coins >=
                GameUserItemManager.Instance.GetItem(PurchasedItem.Item_AddOneHeart).ItemData.Price)
            {
                LocalUser.Current.GameStatistics.DontUseGoldWhenNoHeart++;
            }

        }

        // UsePush is seeded to 1 by LoadLocalData, so notifications are scheduled on quit unless
        // the stored value was changed.
        if (GlobalVars.UsePush == 1 && NotificationManager.Singleton != null)
        {
            NotificationManager.Singleton.PushNotification();
        }
        PriroNorDlog.Instance.LogOut(LocalUser.Current.FinishedStageCount);

        // Saving comes after the counters above, so their increments persist.
        if (LocalUser.Current != null && LocalUser.Current.GameStatistics != null)
        {
            LocalUser.Current.GameStatistics.Save();
        }

        if (GlobalVars.Ads is LandeTroAdapter)
        {
            LandeTroADS.Instance.onDestory();
        }
    }

    /// <summary>
    /// Like quit, this does nothing until InitFinished is set. Pausing notifies the ads SDK, saves
    /// statistics, pauses audio and then notifies social login; resuming goes through the matching
    /// steps in reverse order.
    /// </summary>
    public override void OnApplicationPause(bool bPause)
    {
        base.OnApplicationPause(bPause);

        if (GlobalVars.InitFinished == false)
            return;

        Debug.Log("App Paused = " + bPause);

        if (bPause)
        {
            if (GlobalVars.Ads is LandeTroAdapter)
            {
                LandeTroADS.Instance.onPause();
            }
            LocalUser.Current.GameStatistics.Save();
            AudioController.PauseAll();
            if (SocialLoginManager.Instance != null)
            {
                SocialLoginManager.Instance.OnPause();
            }
        }
        else
        {
            if (SocialLoginManager.Instance != null)
            {
                SocialLoginManager.Instance.OnResume();
            }
            AudioController.UnpauseAll();

            if (GlobalVars.Ads is LandeTroAdapter)
            {
                LandeTroADS.Instance.onResume();
            }
        }
    }



    /// <summary>
    /// The literal "None" only logs an error. Otherwise, and only while analytics is enabled, the
    /// stored UsedItemCount is read. A FirstUseItem event is sent when that count is zero, and the
    /// count is then increased; with analytics off the counter never moves. Example: on stage 12
    /// the event is "FirstUseItem:12Stage".
    /// </summary>
    public void SubmitUseItemData(string itemName)
    {
        if (itemName == "None")
        {
            Debug.LogError("Item None");
        }
        else
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                string itemState = string.Format("{0}Stage", GlobalVars.CurStageNum);
                int usedItemCount = DB.GetInt("UsedItemCount");
                if (usedItemCount == 0)
                {
                    GA_Wrapper.AddDesignEvent("FirstUseItem:" + itemState, GetPlayTime(), null);
                }
                DB.SetInt("UsedItemCount", usedItemCount + 1);

            }
        }
    }
    /// <summary>
    /// Called from LoadingRes inside a try block; an exception here is reported there along with
    /// loadLocalDataStep. A failed ServerFlag construction is only logged. A null LocalUser.Current
    /// is also only logged, so the first later access through it throws and ends up in that outer
    /// handler.
    /// </summary>
    public virtual void LoadLocalData()
    {
        try
        {
            new ServerFlag();
        }
        catch (Exception e)
        {
            Debug.LogError("1:" + e.ToString());
        }

        if (LocalUser.Current == null)
        {
            Debug.LogError("2:LocalUser.Current is null");
        }

        // A stored "kiitoken" shorter than 60 characters under the LandeTro server type is moved to
        // "savedtoken" and the live token is cleared, so auto-login does not reuse it as the
        // current token.
        if (DB.HasKey("kiitoken") && CloudInitializing.Instance != null &&
            DB.GetString("kiitoken").Length < 60 &&
            CloudInitializing.Instance.ServerType == CloudServerType.LandeTro)
        {
            DB.SetString("savedtoken", DB.GetString("kiitoken"));
            DB.DeleteKey("kiitoken");
            CloudInitializing.Instance.Token = null;
        }
        loadLocalDataStep = 1;

        // Each default below is written only when its key is absent, so stored values survive and
        // the reads further down see these values on a fresh install.
        if (!DB.HasKey("HasBuyStartPack"))
        {
            DB.SetInt("HasBuyStartPack", 0);
        }

        if (!DB.HasKey("HasBuySalePackage"))
        {
            DB.SetInt("HasBuySalePackage", 0);
        }

        if (!DB.HasKey("LastShowSalePackageDay"))
        {
            DB.SetInt("LastShowSalePackageDay", 0);
        }

        if (!DB.HasKey("LastConfigDownloadDay"))
        {
            DB.SetInt("LastConfigDownloadDay", 0);
        }

        if (!DB.HasKey("UsePush"))
        {
            DB.SetInt("UsePush", 1);
        }

        if (!DB.HasKey("HasGiveFacebookGold"))
        {
            DB.SetInt("HasGiveFacebookGold", 0);
        }

        // A missing StageAvailableCount key is seeded from whatever value LocalUser.Current
        // already holds.
        if (!DB.HasKey("StageAvailableCount"))
        {
            DB.SetInt("StageAvailableCount", LocalUser.Current.StageAvailableCount);
        }

        if (!DB.HasKey("HasPay5MoreStepWithMoney"))
        {
            DB.SetInt("HasPay5MoreStepWithMoney", 0);
        }

        if (!DB.HasKey("ChallengeDay"))
        {
            DB.SetInt("ChallengeDay", 0);
        }

        if (!DB.HasKey("Reputation"))
        {
            DB.SetInt("Reputation", 0);
        }

        if (!DB.HasKey("PetPoint"))
        {
            DB.SetInt("PetPoint", 0);
        }

        if (!DB.HasKey("Sentiment"))
        {
            DB.SetInt("Sentiment", 0);
        }

        if (!DB.HasKey("DisplayName"))
        {
            DB.SetString("DisplayName", "User");
        }

        if (!DB.HasKey("LocalHead"))
        {
            DB.SetInt("LocalHead", 1);
        }

        if (!DB.HasKey("ChallengeTakePetCount"))
        {
            DB.SetInt("ChallengeTakePetCount", 1);
        }

        if (!DB.HasKey("NeedSaveUserInfo"))
        {
            DB.SetInt("NeedSaveUserInfo", 0);
        }

        if (!DB.HasKey("GameStatistics"))
        {
            DB.SetString("GameStatistics", string.Empty);
        }

        if (!DB.HasKey("SentimentChance"))
        {
            DB.SetInt("SentimentChance", 3);
        }

        // On first seeding, RollbackVersion equals the running client version.
        if (!DB.HasKey("RollbackVersion"))
        {
            DB.SetInt("RollbackVersion", GameEnviroment.Instance.clientVersionNumber);
        }

        if (!DB.HasKey("GuideRewardLevel"))
        {
            DB.SetInt("GuideRewardLevel", 0);
        }

        // The total stage count saved by the previous run (written at the end of this method), or
        // 160 when no run has saved it yet.
        int localTotalStageCount = DB.GetInt("LocalTotalStageCount", 160);

        loadLocalDataStep = 2;
        LocalUser.Current.StageAvailableCount = DB.GetInt("StageAvailableCount");
        LocalUser.Current.FinishedStageCount = DB.GetInt("FinishedStageCount");
        GlobalVars.TotalFailedCount = DB.GetInt("TotalFailedCount");
        loadLocalDataStep = 3;
        // Clamps the available stage into the range 1 to TotalStageCount. For example, 0 becomes
        // 1, and 200 with a total of 180 becomes 180.
        if (LocalUser.Current.StageAvailableCount == 0)
        {
            LocalUser.Current.StageAvailableCount = 1;
        }

        if (LocalUser.Current.StageAvailableCount > CapsConfig.TotalStageCount)
        {
            LocalUser.Current.StageAvailableCount = CapsConfig.TotalStageCount;
        }
        loadLocalDataStep = 4;
        GlobalVars.LocalTotalStageCount = localTotalStageCount;
        // Flags a content update: the player had finished every stage the previous build knew
        // about, and the config now has more. Example: local total 160, finished 160, current
        // total 200 gives VersionUp = true.
        if (LocalUser.Current.FinishedStageCount == localTotalStageCount && CapsConfig.TotalStageCount > localTotalStageCount)
        {
            GlobalVars.VersionUp = true;
        }
        // The current stage starts at the highest unlocked stage.
        LocalUser.Current.CurStageNum = LocalUser.Current.StageAvailableCount;

        PaymentManager.PurchaseInTotal = DB.GetFloat("PurchaseInTotal");
        PaymentManager.PurchaseCount = DB.GetInt("PurchaseCount");

        // Each array is read with a 0 default and a fixed length. The riddle arrays hold three
        // entries per level.
        LocalUser.Current.StageStars = DB.GetIntArray("StageStars", 0, CapsConfig.TotalStageCount);
        LocalUser.Current.RiddleStars = DB.GetIntArray("RiddleStars", 0, RiddleManager.MAX_LEVEL * 3);
        LocalUser.Current.RiddleScores = DB.GetIntArray("RiddleScores", 0, RiddleManager.MAX_LEVEL * 3);
        loadLocalDataStep = 5;
        // SumStars runs after both StageStars and RiddleStars are loaded.
        LocalUser.Current.SumStars();
        LocalUser.Current.StageScores = DB.GetIntArray("StageScores", 0, CapsConfig.TotalStageCount);
        LocalUser.Current.HasBuyGiftBags = DB.GetIntArray("HasBuyGiftBags", 0, 100);
        LocalUser.Current.HasBuyNewGiftBags = DB.GetIntArray("HasBuyNewGiftBags", 0, 100);
        loadLocalDataStep = 6;
        LocalUser.Current.NeedMoveHeadToNextStage = DB.GetInt("NeedMoveHeadToNextStage");
        LocalUser.Current.CurMissionProgress = DB.GetInt("CurMissionProgress");
        LocalUser.Current.StageFTUEFinished = DB.GetInt("StageFTUEFinished");
        LocalUser.Current.Reputation = DB.GetInt("Reputation");
        LocalUser.Current.Sentiment = DB.GetInt("Sentiment");
        LocalUser.Current.PetPoint = DB.GetInt("PetPoint");
        LocalUser.Current.DisplayName = DB.GetString("DisplayName");
        LocalUser.Current.LocalHead = DB.GetString("LocalHead", "1");
        LocalUser.Current.LastWatchChallengeVideoTick = DB.GetLong("LastWatchChallengeVideoTickL", 0);
        LocalUser.Current.LastWatchGiftTick = DB.GetLong("LastWatchGiftTickL", 0);
        LocalUser.Current.LastWatchFreeCoinsVideoTick = DB.GetLong("LastWatchFreeCoinsVideoTickL", 0);
        LocalUser.Current.LastWatchHeartVideoTick = DB.GetLong("LastWatchHeartVideoTickL", 0);
        LocalUser.Current.RemoveADS = DB.GetInt("RemoveAD");
        try
        {
            // Head values that are not URLs are parsed as numbers and capped at 6; for example,
            // "9" becomes "6". If the conversion throws, the error is logged as "3:" and the
            // stored string is kept.
            if (!LocalUser.Current.LocalHead.Contains("http"))
            {
                LocalUser.Current.LocalHead = Math.Min(6, LocalUser.Current.LocalHead.ToInt()).ToString();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("3:" + e.ToString());
        }
        loadLocalDataStep = 7;
        LocalUser.Current.ChallengeTakePetCount = DB.GetInt("ChallengeTakePetCount");
        LocalUser.Current.SentimentChance = DB.GetInt("SentimentChance");
        LocalUser.Current.Coins = DB.GetInt("Coins");
        LocalUser.Current.FreeItems = DB.GetString("FreeItems");
        LocalUser.Current.VipStartDay = DB.GetInt("VipStartDay");
        LocalUser.Current.VipRewardedDay = DB.GetInt("VipRewardedDay");
        LocalUser.Current.VipGetRewardDay = DB.GetInt("VipGetRewardDay");
        LocalUser.Current.DailyGetRewardDay = DB.GetInt("DailyGetRewardDay");
        LocalUser.Current.DailyRewardedDay = DB.GetInt("DailyRewardedDay");
        loadLocalDataStep = 8;
        // When the key is absent, the score defaults to 15.
        LocalUser.Current.HardScore = DB.GetFloat("HardScore", 15f);

        // The IAP test counters are loaded only when that A/B flag is on; otherwise the user's
        // fields keep their current values.
        if (GameEnviroment.Instance.ABTestIncreaseIAP)
        {
            LocalUser.Current.IAPTest_UseCoinsIn1_15 = DB.GetInt("IAPTest_UseCoinsIn1_15");
            LocalUser.Current.IAPTest_UseCoinsIn16_30 = DB.GetInt("IAPTest_UseCoinsIn16_30");
            LocalUser.Current.IAPTest_UseCoinsIn31_40 = DB.GetInt("IAPTest_UseCoinsIn31_40");
            LocalUser.Current.IAPTest_FailedCount1_15 = DB.GetInt("IAPTest_FailedCount1_15");
            LocalUser.Current.IAPTest_FailedCount16_30 = DB.GetInt("IAPTest_FailedCount16_30");
            LocalUser.Current.IAPTest_StepChange = DB.GetInt("IAPTest_StepChange");
            LocalUser.Current.IAPTest_HideAd = DB.GetInt("IAPTest_HideAd") == 1;
        }

        LocalUser.Current.TotalStep = DB.GetInt("TotalStep");
        LocalUser.Current.HardScoresCountArray = DB.GetIntArray("HardScoresCountArray", 0, 25);
        LocalUser.Current.PayScore = DB.GetFloat("PayScore", 15f);
        LocalUser.Current.PayScoresCountArray = DB.GetIntArray("PayScoresCountArray", 0, 25);
        LocalUser.Current.HasPassedChallenge = DB.GetIntArray("HasPassedChallenge", 0, 5);
        loadLocalDataStep = 9;
        // With challenges disabled, the flag is forced to 0 without being saved. With them
        // enabled, the flag turns on and is saved once StageAvailableCount reaches the config's
        // opening stage, and no path here turns it back off.
        if (!GameEnviroment.Instance.UseChallenge)
        {
            ChallengeManager.HasOpenChallenge = 0;
        }
        else
        {
            ChallengeManager.HasOpenChallenge = DB.GetInt("HasOpenChallenge");
            if (ChallengeManager.HasOpenChallenge == 0 &&
                LocalUser.Current.StageAvailableCount >= CapsConfig.Instance.OpenChallengeStageNum)
            {
                ChallengeManager.HasOpenChallenge = 1;
                DB.SetInt("HasOpenChallenge", 1);
            }
        }
        loadLocalDataStep = 10;
        // On a first run the MoreEffect key does not exist yet; CheckFirstRun writes it later in
        // LoadingRes.
        GameEnviroment.Instance.UseShaderEffects = DB.GetInt("MoreEffect") > 0 ? true : false;
        ChallengeManager.CanGetChallengeRewardLevelToday = DB.GetIntArray("CanGetChallengeRewardLevelToday", 0, 5);
        GlobalVars.CurStageNum = LocalUser.Current.StageAvailableCount;
        loadLocalDataStep = 11;
        // When no FinishedStageCount was ever stored, it is rebuilt as the index of the last
        // positive stage score plus one, then saved. Example: scores [5, 0, 8, 0, ...] give 3; all
        // zeros give -1 + 1 = 0. This replaces the value read earlier in the method.
        if (!DB.HasKey("FinishedStageCount"))
        {
            LocalUser.Current.FinishedStageCount = System.Array.FindLastIndex(
                LocalUser.Current.StageScores, score => score > 0) + 1;
            DB.SetInt("FinishedStageCount", LocalUser.Current.FinishedStageCount);

            // Increases the stored NeedSaveUserInfo counter; the re-read a few lines below picks
            // up the new value.
            GlobalVars.NeedSaveUserInfo = DB.GetInt("NeedSaveUserInfo") + 1;
            DB.SetInt("NeedSaveUserInfo", GlobalVars.NeedSaveUserInfo);
        }
        loadLocalDataStep = 12;
        GlobalVars.NeedPlayArearTip = DB.GetInt("NeedPlayArearTip");
        GlobalVars.UsePush = DB.GetInt("UsePush");
        GlobalVars.NeedSaveUserInfo = DB.GetInt("NeedSaveUserInfo");
        GlobalVars.HasComment = DB.GetInt("HasComment");
        GlobalVars.ABTest = DB.GetInt("ABTest");
        GlobalVars.UserCode = DB.GetInt("UserCode");

        LocalUser.Current.LastLoginDay = DB.GetInt("LastLoginDay");
        LocalUser.Current.LastLoginToServerDay = DB.GetInt("LastLoginToServerDay");
        // The -1 defaults mean an unset day. For example, SubmitUserDescribe's "played yesterday"
        // test computes -1 + 1 = 0, which never equals a day-of-year, so the test always fails.
        LocalUser.Current.LastOpenChallengeUIDay = DB.GetInt("LastOpenChallengeUIDay", -1);
        LocalUser.Current.LastClickChallengeStartDay = DB.GetInt("LastClickChallengeStartDay", -1);

        GlobalVars.JoinChallengeDays = DB.GetInt("JoinChallengeDays");
        GlobalVars.JoinChallengeTimes = DB.GetInt("JoinChallengeTimes");

        // Saves the current total so the next launch's VersionUp check compares against this
        // build's count.
        DB.SetInt("LocalTotalStageCount", CapsConfig.TotalStageCount);

        GlobalVars.RefreshADInterval();

        // The heart maximum defaults to 5 and is saved. ReadHeart runs only after the maximum is
        // known.
        if (DB.HasKey("MaxHeartCount"))
        {
            HeartManager.MaxHeartCount = DB.GetInt("MaxHeartCount");
        }
        else
        {
            HeartManager.MaxHeartCount = 5;
            DB.SetInt("MaxHeartCount", 5);
        }

        HeartManager.ReadHeart();
    }

    public virtual void OnLoadingSteps(int step)
    {
    }

    /// <summary>
    /// Each SetLoadingProgress is followed by a yield so the bar is drawn before the next stage
    /// starts. Order constraints: CapsConfig must exist before LoadLocalData, which reads
    /// TotalStageCount and OpenChallengeStageNum. LoadLocalData must run before the push tracking
    /// and RefreshLoginCount, which read LastLoginDay. PetManager must come before MissionManager.
    /// FastEnter skips payment, cloud, login and most feature managers.
    /// </summary>
    private IEnumerator LoadingRes(string id, string url)
    {
        SetLoadingProgress(0);
        yield return 0;

        // The statistics string is read here and parsed through RunAsync with an empty completion
        // callback. Completion is detected by the wait loop below, which polls until
        // LocalUser.Current.GameStatistics is non-null.
        string statistics = DB.GetString("GameStatistics");
        BaseSingleton.RunAsync(() =>
        {
            LocalUser.Current.InitStatisticsData(statistics);
        }, () =>
        {
        });

        // The HTTP library's update delegator and keep-alive default are set before any cloud
        // login request is made.
        HTTPUpdateDelegator.CheckInstance();

        HTTPManager.KeepAliveDefaultValue = true;

        SetLoadingProgress(1);
        yield return 0;

        InitAnalytics();

        SetLoadingProgress(5);
        yield return 0;

        // Unity reports systemMemorySize in megabytes. Below 600, for example at 512, the device
        // enters low-memory mode and EffectLevel becomes 0; CheckFirstRun and the login branch
        // both read that level.
        if (SystemInfo.systemMemorySize < 600)
        {
            GlobalVars.LowMemMode = true;
            if (GameEnviroment.Instance.EnableGA)
            {
                GA_Wrapper.AddDesignEvent("Mem Not Enough", null);
            }
        }

        Debug.Log("SystemInfo.systemMemorySize = " + SystemInfo.systemMemorySize);
        if (SystemInfo.systemMemorySize < 600)
        {
            GameEnviroment.Instance.EffectLevel = 0;
            Debug.Log("GameEnviroment.Instance.EffectLevel = 0");
        }
        else
        {
            GameEnviroment.Instance.EffectLevel = 1;
            Debug.Log("GameEnviroment.Instance.EffectLevel = 1");
        }

        // Payment is initialised only outside FastEnter.
        if (!GameEnviroment.Instance.FastEnter)
        {
            Initor.InitPayment();
            PaymentManager.GetInstance().Init();
        }

        SetLoadingProgress(7);
        yield return 0;

        SetLoadingProgress(15);
        yield return 0;
        if (!GameEnviroment.Instance.FastEnter)
        {
            new CloudStore();
            new CloudLoginManager();
            new CloudSyncManager();
            new GiftBagManager();

            SetLoadingProgress(20);
            yield return 0;
        }

        // When the stored ClientVersion differs from the running one, LastClientVersion and
        // RollbackVersion keep the previous values and the downloaded config keys are deleted
        // before LoadDownloadConfig runs below. Example: stored 105, running 106 gives Last 105,
        // Rollback 105, ClientVersion 106. On a fresh install the stored version is 0, so Last
        // becomes 106 and Rollback becomes 0.
        Debug.Log("Cur client version = " + GameEnviroment.Instance.clientVersionNumber + " Last client version = " + DB.GetInt("LastClientVersion"));
        if (GameEnviroment.Instance.clientVersionNumber != DB.GetInt("ClientVersion"))
        {
            GlobalVars.LastClientVersionNumber = DB.GetInt("ClientVersion");
            if (GlobalVars.LastClientVersionNumber == 0)
            {
                GlobalVars.LastClientVersionNumber = GameEnviroment.Instance.clientVersionNumber;
            }
            DB.SetInt("LastClientVersion", GlobalVars.LastClientVersionNumber);
            DB.SetInt("RollbackVersion", DB.GetInt("ClientVersion"));
            DB.SetInt("ClientVersion", GameEnviroment.Instance.clientVersionNumber);
            DB.DeleteKey("DownloadedConfigVersion");
            DB.DeleteKey("DownloadedConfigContent");
            DB.DeleteKey("DownloadedNetResource");
        }
        else
        {
            GlobalVars.LastClientVersionNumber = DB.GetInt("LastClientVersion");
        }

        // The downloaded config is loaded before CapsConfig is constructed and reads its gift bags
        // and items.
        if (!GameEnviroment.Instance.FastEnter)
        {
            CloudLoginManager.Instance.LoadDownloadConfig();
        }
        new CapsConfig();
        CapsConfig.Instance.LoadOldGiftBag();
        CapsConfig.Instance.LoadItems();

        SetLoadingProgress(26);
        yield return 0;

        // A failure reports the step reached and is logged, and loading then continues with
        // whatever fields were already set.
        try
        {
            LoadLocalData();
        }
        catch (Exception e)
        {
            GA_Wrapper.AddDesignEvent("Init crash at LoadLocalData " + loadLocalDataStep, null);
            Debug.LogError(e.ToString());
        }

        OnLoadingSteps(1);

        #region Join Notification
        {
            // When the app was opened from a push notification, the days since the last login are
            // computed with a wrap around the year. LastLoginDay is still the previous launch's
            // value here, because RefreshLoginCount runs later. Example: last day 360, today 5
            // gives (5 - 360 + 365) % 365 = 10, logged as "Day010".
            NotificationManager.NotificationType notificationType = NotificationManager.Singleton.GetPushType();
            if (notificationType != NotificationManager.NotificationType.Unknown)
            {
                Debug.Log("notice success!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                if (GameEnviroment.Instance.EnableGA)
                {
                    string eventID = string.Format("PushBackClick:Day{0:D3}_" + notificationType.ToInt(), (GlobalVars.ServerTime.DayOfYear - (LocalUser.Current.LastLoginDay) + 365) % 365);
                    GA_Wrapper.AddDesignEvent(eventID, null);

                    eventID = string.Format("PushBackClick:Day{0:D3}", (GlobalVars.ServerTime.DayOfYear - (LocalUser.Current.LastLoginDay) + 365) % 365);
                    GA_Wrapper.AddDesignEvent(eventID, null);
                }
                NotificationManager.Singleton.RemovePushBackFlag();
            }
        }
        #endregion

        // CheckFirstRun must come before PlayTime is read, because on a first run it is what
        // writes PlayTime as 0.
        CheckFirstRun();
        //other init
        m_playTime = DB.GetFloat("PlayTime");

        // RefreshLoginCount runs after the push tracking above, so that tracking saw the old
        // LastLoginDay.
        if (!GameEnviroment.Instance.FastEnter)
        {
            RefreshLoginCount();
            SocialLoginManager.Init();
            CloudSyncManager.Instance.InitCustomerSyncMethod();
        }

        SetLoadingProgress(30);
        yield return 0;

        if (!GameEnviroment.Instance.FastEnter)
        {
            TryToLogin();

            SetLoadingProgress(40);
            yield return 0;
        }

        OnLoadingSteps(2);
        GlobalVars.InvokeStarterStep(StarterStep.GameInited);

        // Ads are removed when the stored flag is 1 or total purchases strictly exceed the
        // configured threshold; equal to the threshold does not count.
        InitAdsAdapter();
        Debug.Log("------------------" + GlobalVars.Ads + "-------------------");

        if (DB.GetInt("AdsRemoved") == 1 || PaymentManager.PurchaseInTotal > GameEnviroment.Instance.PurchaseRemoveAds)
        {
            GlobalVars.Ads.HasBuyRemoveAds = true;
        }
        else
        {
            GlobalVars.Ads.HasBuyRemoveAds = false;
        }

        SetLoadingProgress(48);
        yield return 0;

        OnLoadingSteps(4);
        if (!GameEnviroment.Instance.FastEnter)
        {
            new RiddleManager();
            new ActivityManager();
            new LevelCommentManager();
            new ArchivementManager();
            new TreeManager();
            new TimeStageManager();
            new PiggyManager();
            new SubscribeManager();
            new FestivalManager();
            new ItemTimeLimitManager();
            new CollectionManager();
            new ChasingManager();

            SetLoadingProgress(60);
            yield return 0;
        }

        // These managers are created on every path, which is why DoFixedUpdate ticks several of
        // them without null checks.
        new InGameNoticeManager();
        new CameraEffectManager();
        FlyEffectManager.CheckInit();
        new FilterWord();
        new GameUserItemManager();
        SetLoadingProgress(64);
        yield return 0;

        if (!GameEnviroment.Instance.FastEnter)
        {
            new PetManager();
            Initor.InitPetScoreColor();
            new RankManager();

            SetLoadingProgress(72);
            yield return 0;
        }

        new MissionManager(); //after pet init

        OnLoadingSteps(3);

        SetLoadingProgress(80);
        yield return 0;

        // All pending local notifications are cleared once per startup.
        NotificationManager.Singleton.RemoveAllLocalNotifications();


        SetLoadingProgress(82);
        yield return 0;

        // When shader effects are on, each of the two effects is added once during loading with
        // the coordinates shown.
        if (GameEnviroment.Instance.UseShaderEffects)
        {
            Debug.Log("Cache shader effects...");
            CameraEffectManager.Singleton.AddShpereEffect(10000, 10000);
            CameraEffectManager.Singleton.AddShockWavesEffect(10000, 10000);
        }

        OnLoadingSteps(5);

        SetLoadingProgress(84);
        yield return 0;

        CapsConfig.Instance.LoadBlockerDatas();

        SetLoadingProgress(90);
        yield return 0;

        // Loops once per frame until the subclass hook agrees, the statistics have been parsed
        // and, outside FastEnter, the store, achievement and word-filter managers report their
        // init as finished. The local progress counter rises by 2 at most once per 0.05 s and
        // stops at 96: 90, 92, 94, 96.
        int progress = 90;
        float lastCheckProgressTime = Time.realtimeSinceStartup;
        while (!CheckLoadingFinished() ||
            LocalUser.Current.GameStatistics == null ||
            (!GameEnviroment.Instance.FastEnter && 
            (!CloudStore.isInitFinished || !ArchivementManager.isInitFinished || !FilterWord.isInitFinished)))
        {
            if (FtueManager.Instance != null && FtueManager.IsNeedReload())
            {
                FtueManager.Instance.InitFtue();
            }
            if (LocalUser.Current.GameStatistics == null)
            {
                Debug.Log("LocalUser.Current.GameStatistics == null");
            }
            Debug.Log("************** wait async loading " + "ServerManager.isInitFinished = "
                + CloudStore.isInitFinished + " ArchivementManager.isInitFinished = "
                + ArchivementManager.isInitFinished + " FilterWord.isInitFinished = "
                + FilterWord.isInitFinished);

            if (Time.realtimeSinceStartup - lastCheckProgressTime > 0.05f)
            {
                if (progress < 96)
                {
                    progress += 2;
                }
                lastCheckProgressTime = Time.realtimeSinceStartup;
            }
            yield return new WaitForEndOfFrame();
        }
        // Statistics init and the achievement refresh run only outside FastEnter, after the loop
        // guarantees both objects are ready.
        OnLoadingSteps(6);
        if (!GameEnviroment.Instance.FastEnter)
        {
            LocalUser.Current.GameStatistics.Init();
            ArchivementManager.Instance.RefreshArchivement();
        }

        // Called after the wait loop because it reads LocalUser.Current.GameStatistics, which is
        // non-null by then.
        SubmitUserDescribe();
        SetLoadingProgress(98);
        yield return 0;
        ChangeState((int)StateEnum.Login);
        SetLoadingProgress(100);
        yield return 0;

        // The game is entered directly on stage 1, when social login already succeeded, on low
        // effect level, or when the login UI is off; only this branch sets InitFinished here.
        // Otherwise the login window is shown and entry waits for it.
        GlobalVars.CurAppFlow = TAppFlow.LoginScreen;
        if (LocalUser.Current.StageAvailableCount == 1 || (SocialLoginManager.Instance != null && SocialLoginManager.Instance.HasLogined()) ||
            GameEnviroment.Instance.EffectLevel == 0 || !GameEnviroment.Instance.useLoginUI)
        {
            GlobalVars.InitFinished = true;
            UILogin.EnterGame(null);
        }
        else
        {
            // Wait for Login Happen.
            UILogin login = UIWindowManager.Singleton.GetUIWindow<UILogin>();
            login.ShowWindow();
            if (GlobalVars.UseMusic)
            {
                AudioController.PlayMusic("MapMusic");
            }
        }

        //after have loggin
        if (PetManager.Singleton != null)
        {
            PetManager.Singleton.InitStage2();
        }
        LoadServerLocalization();
        m_bLoadingFinished = true;
    }


    /// <summary>
    /// Virtual gate for the wait loop in LoadingRes; a subclass returning false holds loading at
    /// that loop.
    /// </summary>
    public virtual bool CheckLoadingFinished()
    {
        return true;
    }

    /// <summary>
    /// Starts the scene-loading coroutine on this component.
    /// </summary>
    public void LoadLevel(string levelName)
    {
        StartCoroutine(LoadLevelEnumerator(levelName));
    }

    /// <summary>
    /// After the asynchronous scene load finishes, notifies the current game state through
    /// OnLoadLevel.
    /// </summary>
    public IEnumerator LoadLevelEnumerator(string levelName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(levelName);
        yield return async;
        Debug.Log("Loading complete");
        mCurGameState.OnLoadLevel();
    }


    /// <summary>
    /// Offline mode takes precedence. Otherwise a login is attempted only when the network is
    /// reachable: the try count and start time are recorded, the device id is set before AutoLogin,
    /// and social login is repeated only for an account that already logged in. Any exception is
    /// logged as a warning, and loading continues.
    /// </summary>
    protected void TryToLogin()
    {
        try
        {
            if (GameEnviroment.Instance.OffLineMode)
            {
                CloudLoginManager.Instance.OffLineMode();
            }
            else if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GlobalVars.LoginTryCount++;
                GlobalVars.LoginStartTime = Timer.GetSysTimeSinceStartUp();

                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("LoginTrack:TryTo Login", null);
                }

                if (UIWindowManager.Singleton != null)
                {
                    UIWindowManager.Singleton.GetUIWindow<UICloudConnect>().ShowWifiState();
                }

                CloudLoginManager.SetupDeviceId();
                CloudLoginManager.Instance.AutoLogin();
                if (SocialLoginManager.Instance.HasLogined())
                {
                    SocialLoginManager.Instance.Login();
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Can't connect to Kii Cloud" + e.Message + "  " + e.StackTrace);
        }
    }

    /// <summary>
    /// A first run is detected by the missing PlayTime key. On that run the start date is saved as
    /// a culture-formatted string, and shader effects are chosen from shader level 30 or higher
    /// together with the EffectLevel set earlier in LoadingRes. On later runs PlayDays is the whole
    /// number of days since the start date, for example 10 days and 5 hours gives 10, and Duration
    /// keeps it non-negative if the clock went backwards. A parse failure is only logged and leaves
    /// PlayDays unchanged.
    /// </summary>
    protected void CheckFirstRun()
    {
        try
        {
            if (!DB.HasKey("PlayTime"))
            {
                DB.SetString("StartDate", Convert.ToString(DateTime.Now));
                Debug.Log("Shader Level = " + SystemInfo.graphicsShaderLevel);
                int shaderLevel = SystemInfo.graphicsShaderLevel;
                if (shaderLevel >= 30 && GameEnviroment.Instance.EffectLevel == 1)
                {
                    Debug.Log("Open Shader Effects");
                    GameEnviroment.Instance.UseShaderEffects = true;
                    DB.SetInt("MoreEffect", 1);
                }
                else
                {
                    Debug.Log("Close Shader Effects");
                    GameEnviroment.Instance.UseShaderEffects = false;
                    DB.SetInt("MoreEffect", 0);
                }


                DB.SetFloat("PlayTime", 0);
            }
            else if (DB.HasKey("StartDate"))
            {
                string startDate = DB.GetString("StartDate");
                DateTime date = Convert.ToDateTime(startDate);
                TimeSpan ts = DateTime.Now.Subtract(date).Duration();
                GlobalVars.PlayDays = (int)ts.TotalDays;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }


        // Music and SFX both default to on; afterwards a stored 1 means on. The results are pushed
        // into AudioController, which Init instantiated.
        if (!DB.HasKey("Music"))
        {
            DB.SetInt("Music", 1);
            DB.SetInt("SFX", 1);
            GlobalVars.UseMusic = true;
            GlobalVars.UseSFX = true;
        }
        else
        {
            GlobalVars.UseMusic = (DB.GetInt("Music") == 1);
            GlobalVars.UseSFX = (DB.GetInt("SFX") == 1);
        }
        AudioController.Instance.DisableAudio = !GlobalVars.UseSFX;
        AudioController.Instance.musicEnabled = GlobalVars.UseMusic;
        // A missing UseGDPR key counts as 1, meaning on.
        GlobalVars.UseGDPR = DB.GetInt("UseGDPR", 1) == 1;

        // Level comments are on unless the stored value is exactly 0.
        if (!DB.HasKey("UseLevelCommmet"))
        {
            GlobalVars.UseLevelCommmet = true;
        }
        else
        {
            GlobalVars.UseLevelCommmet = !(DB.GetInt("UseLevelCommmet") == 0);
        }
    }

    /// <summary>
    /// Returns the cached area on repeat calls, so BgDust is also created only once. The new area
    /// is parented under GameAnchorObject[1] with its local transform reset. The dust is attached
    /// to the game camera and starts inactive.
    /// </summary>
    public GameObject LoadGameArea()
    {
        Debug.Log("Load game area");
        if (m_gameArea != null)
            return m_gameArea;

        GameObject gameArea = Instantiate(Resources.Load("StartObjects/GameArea")) as GameObject;
        gameArea.transform.parent = UIWindowManager.Singleton.GameAnchorObject[1].transform;
        gameArea.name = "GameArea";
        gameArea.SetActive(true);
        gameArea.transform.localPosition = Vector3.zero;
        gameArea.transform.localScale = Vector3.one;
        m_gameArea = gameArea;

        GameObject bgDust = Instantiate(Resources.Load("StartObjects/BgDust")) as GameObject;
        if (bgDust != null)
        {
            bgDust.transform.parent = GlobalVars.cameraGame.transform;
            bgDust.name = "BgDust";
            bgDust.SetActive(false);
            bgDust.transform.localPosition = Vector3.zero;
            bgDust.transform.localScale = Vector3.one;
        }

        Debug.Log("Load game area finished");

        return gameArea;
    }

    /// <summary>
    /// Progress is a percentage. The fill uses progress / 100, and the head's x is the bar's x plus
    /// scale times width times progress / 100. Example: bar x -300, scale 1, width 600, progress 50
    /// puts the head at x 0.
    /// </summary>
    protected void SetLoadingProgress(float progress)
    {
        LoadingProgress = progress;
        m_loadingBar.fillAmount = (progress / 100);
        if (m_loadingHead != null)
        {
            float startX = m_loadingBar.transform.localPosition.x;
            startX += m_loadingBar.transform.localScale.x * m_loadingBar.width * progress / 100;
            m_loadingHead.LocalPositionX(startX);
        }
        OnProgressed(progress);
    }

    /// <summary>
    /// Empty virtual hook, called on every progress change.
    /// </summary>
    protected virtual void OnProgressed(float progress)
    {

    }

    /// <summary>
    /// Counts every launch in OpenGameCount. A launch on the same day-of-year increments
    /// LoginCountToday; a new day resets it to 0, clears VideoDaily and stores the new day. The
    /// previous day is kept in lastDay so the daily flags are cleared only when the day changed.
    /// </summary>
    protected void RefreshLoginCount()
    {
        DB.SetInt("OpenGameCount", DB.GetInt("OpenGameCount") + 1);
        int lastDay = LocalUser.Current.LastLoginDay;
        if (GlobalVars.TimeNow.DayOfYear == LocalUser.Current.LastLoginDay)
        {
            LocalUser.Current.LoginCountToday = DB.GetInt("LoginCountToday");
            LocalUser.Current.LoginCountToday++;
            DB.SetInt("LoginCountToday", LocalUser.Current.LoginCountToday);
        }
        else
        {
            DB.DeleteKey("VideoDaily");
            LocalUser.Current.LastLoginDay = GlobalVars.TimeNow.DayOfYear;
            LocalUser.Current.LoginCountToday = 0;
            DB.SetInt("LoginCountToday", LocalUser.Current.LoginCountToday);
            DB.SetInt("LastLoginDay", LocalUser.Current.LastLoginDay);
        }
        if (lastDay != LocalUser.Current.LastLoginDay)
        {
            DB.DeleteKey("EveryDayFlag");
        }
        // The streak grows only when the last login was exactly the previous day-of-year; any
        // other gap resets it to 0. Example: day 99 then day 100 adds 1. Day 365 then day 1 fails
        // the test, so a streak across the new year resets.
        if (LocalUser.Current.CheckEveryDayFlag("ContinuousLogin"))
        {
            if (lastDay + 1 == LocalUser.Current.LastLoginDay)
            {
                LocalUser.Current.ContinuousLoginCount++;
                DB.SetInt("ContinuousLoginCount", LocalUser.Current.ContinuousLoginCount);
            }
            else
            {
                LocalUser.Current.ContinuousLoginCount = 0;
                DB.SetInt("ContinuousLoginCount", LocalUser.Current.ContinuousLoginCount);
            }
        }


        // The Facebook events fire only at exact streak values of 3 and 7.
        if (LocalUser.Current.ContinuousLoginCount == 3)
        {
            FB.LogAppEvent("Login3days");
        }
        else if (LocalUser.Current.ContinuousLoginCount == 7)
        {
            FB.LogAppEvent("Login7days");
        }
    }

    /// <summary>
    /// Runs only for players with at least one play day and more than 20 unlocked stages; the
    /// play-day condition also keeps the per-day divisions below from dividing by zero. Each rate
    /// is sent only when its sample count exceeds 10 and is at least the count it is compared with,
    /// so the rate stays between 0 and 1. Example: 20 no-heart-with-coins cases and 4 without using
    /// gold gives 1 - 4/20 = "0.8".
    /// </summary>
    public void SubmitUserDescribe()
    {
        if (GlobalVars.PlayDays > 0 && LocalUser.Current.StageAvailableCount > 20)
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                if (LocalUser.Current.GameStatistics.NoHeartWithCoinsCount >=
                LocalUser.Current.GameStatistics.DontUseGoldWhenNoHeart &&
                LocalUser.Current.GameStatistics.NoHeartWithCoinsCount > 10)
                {
                    GA_Wrapper.AddDesignEvent(string.Format("UserLogin:UseCoinsRateWhenNoHeart:{0:N1}",
                        1 - ((float)LocalUser.Current.GameStatistics.DontUseGoldWhenNoHeart /
                        LocalUser.Current.GameStatistics.NoHeartWithCoinsCount)), null);
                }
                if (LocalUser.Current.GameStatistics.NoHeartWithItemCount >=
                    LocalUser.Current.GameStatistics.DontUseHeartItemWhenNoHeart
                    && LocalUser.Current.GameStatistics.NoHeartWithItemCount > 10)
                {
                    GA_Wrapper.AddDesignEvent(string.Format("UserLogin:UseItemRateWhenNoHeart:{0:N1}",
                        1 - ((float)LocalUser.Current.GameStatistics.DontUseHeartItemWhenNoHeart /
                        LocalUser.Current.GameStatistics.NoHeartWithItemCount)), null);
                }
                // The fail-three-times rates are direct ratios rather than complements. Example: 6
                // uses out of 12 cases is sent as "0.5".
                if (LocalUser.Current.GameStatistics.Failed3TimesWithItemCount >=
                    LocalUser.Current.GameStatistics.UseAddStepItemAfterFail3Times &&
                    LocalUser.Current.GameStatistics.Failed3TimesWithItemCount > 10)
                {
                    GA_Wrapper.AddDesignEvent(string.Format("UserLogin:UseItemWhenFailed3:{0:N1}",
                        (float)LocalUser.Current.GameStatistics.UseAddStepItemAfterFail3Times /
                        LocalUser.Current.GameStatistics.Failed3TimesWithItemCount), null);
                }
                if (LocalUser.Current.GameStatistics.Failed3TimesWithGoldCount >=
                    LocalUser.Current.GameStatistics.UseGoldAfterFail3Times &&
                    LocalUser.Current.GameStatistics.Failed3TimesWithGoldCount > 10)
                {
                    GA_Wrapper.AddDesignEvent(string.Format("UserLogin:UseGoldWhenFailed3:{0:N1}",
                        (float)LocalUser.Current.GameStatistics.UseGoldAfterFail3Times /
                        LocalUser.Current.GameStatistics.Failed3TimesWithGoldCount), null);
                }

                if (LocalUser.Current.GameStatistics.UsedItems != null && LocalUser.Current.GameStatistics.UsedItems.Sum() == 0)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:NeverUseItem:0", null);
                }
            }


            // Buckets the player by play time per day against thresholds written as minutes times
            // 60; the first threshold exceeded wins. Example: play time 7200 over 2 days is 3600,
            // which is not above 3600, so it lands in the 40-minute bucket. Only the top bucket
            // changes the hard score, and it does so even with analytics off.
            if (GetPlayTime() / GlobalVars.PlayDays > 100 * 60f)
            {
                LocalUser.Current.ChangeHardScore(HardScores.HaveyUser);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:100Mins User", null);

                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:100Mins User", null);
                        }

                    }
                }
            }
            else if (GetPlayTime() / GlobalVars.PlayDays > 80 * 60f)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:80Mins User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:80Mins User", null);
                        }
                    }
                }

            }
            else if (GetPlayTime() / GlobalVars.PlayDays > 60 * 60f)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:60Mins User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:60Mins User", null);
                        }
                    }
                }

            }
            else if (GetPlayTime() / GlobalVars.PlayDays > 40 * 60f)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:40Mins User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:40Mins User", null);
                        }
                    }
                }

            }
            else if (GetPlayTime() / GlobalVars.PlayDays > 30 * 60f)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:30Mins User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:30Mins User", null);
                        }
                    }
                }

            }
            else if (GetPlayTime() / GlobalVars.PlayDays > 20 * 60f)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:20Mins User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:20Mins User", null);
                        }
                    }
                }

            }
            else if (GetPlayTime() / GlobalVars.PlayDays > 10 * 60f)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:10Mins User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:10Mins User", null);
                        }
                    }
                }

            }
            else
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("UserLogin:Short User", null);
                    if (ChallengeManager.HasOpenChallenge == 1)
                    {
                        //yesterday no play
                        if (LocalUser.Current.LastClickChallengeStartDay + 1 != GlobalVars.TimeNow.DayOfYear)
                        {
                            GA_Wrapper.AddDesignEvent("Challenge:NoChallengeYesterday:Short User", null);
                        }
                    }
                }

            }
        }

    }

    public static string GetStreamingAssetsPath()//this for android read file in asset
    {
        string basePath = "file://" + Application.streamingAssetsPath;

        basePath = "jar:file://" + Application.dataPath + "!/assets";

        Debug.Log("**************base_path=" + basePath);
        return basePath;
    }

    /// <summary>
    /// Has an empty body, so the call in LoadingRes does nothing.
    /// </summary>
    protected void InitAnalytics()
    {
    }


    /// <summary>
    /// When the login manager holds a config string keyed by the current language, its UTF-8 bytes
    /// replace that language's localization data; otherwise the built-in text stays.
    /// </summary>
    protected void LoadServerLocalization()
    {
        string labelText;
        if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.GetConfigString(Localization.language, out labelText))
        {
            byte[] dynamicConfigBytes = System.Text.Encoding.UTF8.GetBytes(labelText);
            Localization.Set(Localization.language, dynamicConfigBytes);
        }
    }

    /// <summary>
    /// Virtual so subclasses can choose the adapter. The pause and quit hooks forward SDK lifecycle
    /// calls only when GlobalVars.Ads is a LandeTroAdapter.
    /// </summary>
    protected virtual void InitAdsAdapter()
    {
        GlobalVars.Ads = new LandeTroAdapter();
    }
}
