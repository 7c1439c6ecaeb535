using UnityEngine;

/// <summary>
/// The game's shared values.
/// </summary>
public static class GlobalVars
{
    // The game clock's date and time.
    public static System.DateTime TimeNow
    {
        get { return System.DateTime.Now; }
    }

    public static System.DateTime TimeUtcNow
    {
        get { return System.DateTime.UtcNow; }
    }

    // The cameras of the game area and of the interface.
    public static GameObject cameraGame;
    public static GameObject cameraUI;

    public static LandeTroAdapter Ads;

    // Gold granted on the next successful social login.
    public static int GiveFacebookGold = 0;

    // Low on memory: effects are not preloaded.
    public static bool LowMemMode;

    // The selected stage (1-based) and its data.
    public static int CurStageNum = 1;
    public static StageData CurStageData;

    // Where the player is: a map screen or a kind of level.
    public static TAppFlow CurAppFlow = TAppFlow.None;

    // The pre-game items chosen in UIStageInfo's three slots, used at the level's start.
    public static PurchasedItem[] StartStageItem = new PurchasedItem[3];
    // The pre-game item granted free by a gift video (None when there is none).
    public static PurchasedItem FreeStartStageItem = PurchasedItem.None;
    // The item that UIGetItem sells.
    public static PurchasedItem UsingItem = PurchasedItem.None;
    // The player ran out of hearts; UINoMoreHearts counts the episode once.
    public static bool NoMoreHeartState;

    // Locked items and stages are open to the developer.
    public static bool DeveloperMode;
    public static bool UseSFX = true;

    // The last step of the new player's first session.
    public static StarterStep m_curStarterStep;

    // The blocker that the blocker windows show, and 1 while the new area's tip is to play.
    public static int CurBlockerIndex;
    public static int NeedPlayArearTip;

    // True from entering a level until its loading screen hides; the back key waits.
    public static bool IsLoading;

    /// <summary>
    /// True while a festival activity runs; festivalDate is its end.
    /// </summary>
    public static bool IsFestival(out System.DateTime festivalDate)
    {
        FestivalActivity activity = FestivalManager.Instance == null ? null : FestivalManager.Instance.CurrentActivity;
        festivalDate = activity == null ? System.DateTime.MinValue : activity.endDate;
        return activity != null && activity.IsActive;
    }

    public static void InvokeStarterStep(StarterStep step)
    {
        m_curStarterStep = step;
    }

    public static void EnterGame()
    {
        IsLoading = true;
    }

    // Settings, saved by UISetting: push notices (1 on), music, sound effects and the data-
    // protection consent.
    public static int UsePush = 1;

    public static bool UseMusic = true;

    public static bool UseGDPR = true;

    // Set once the start-up has ended and the player is let into the map.
    public static bool InitFinished;
    // The flow left by the last GotoMap/BackToMap (the kind of level just played).
    public static TAppFlow LastFlow = TAppFlow.None;
    public static System.Random Seed = new System.Random();
    public static System.DateTime ServerTime = System.DateTime.Now;

    // The back key is ignored while locked; map tutorials and texts block it too.
    public static bool LockBackButton;
    public static bool InMapFTUE;
    public static bool EditStageMode;
    // The server has a newer client; the challenge list asks for the update.
    public static bool HasNewVersion;
    // A stage the next level jumps to (0: none).
    public static int JumpStageNum;
    // When the challenge list or the login started loading (s since start-up), and login tries.
    public static float StartLoadingChallenge;
    public static float LoginStartTime;
    public static int LoginTryCount;

    // Days since the first start, read at start-up.
    public static int PlayDays;
    public static int LastClientVersionNumber;
    // The stage total of the previous run; VersionUp when new stages came for a player at the end.
    public static int LocalTotalStageCount;
    public static bool VersionUp;
    public static int TotalFailedCount;
    public static int NeedSaveUserInfo;
    public static int HasComment;
    public static int ABTest;
    public static int UserCode;
    public static int JoinChallengeDays;
    public static int JoinChallengeTimes;
    public static bool UseLevelCommmet = true;

    // Seconds between two interstitial ads, counted from the last one.
    public static float ADInterval = 60f;
    public static float LastADTime;

    /// <summary>
    /// The interstitial interval starts again from now.
    /// </summary>
    public static void RefreshADInterval()
    {
        LastADTime = Timer.GetSysTimeSinceStartUp();
    }

    /// <summary>
    /// Leaves the level for the map: the flow played is kept as LastFlow, and the map state
    /// starts next frame.
    /// </summary>
    public static void GotoMap()
    {
        LastFlow = CurAppFlow;
        CurAppFlow = TAppFlow.Map;
        BaseApplication.BaseSingleton.ChangeStateNextFrame(StateEnum.Login);
    }

    public static void BackToMap()
    {
        GotoMap();
    }
}
