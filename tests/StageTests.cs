using System;
using UnityEngine;
using Xunit;

// Stage info and the level-end windows (issue 5), opened as their states open them and clicked
// through the start's commands.
public class StageTests
{
    class LevelState : TestGameState
    {
        public string Popped = "";
        public override void PopUpRetryUI(bool bShowReduceHeart = true) { Popped += "Retry"; }
        public override void PopUpChallengeStageUI(bool refresh = true) { Popped += "Challenge"; }
        public override void BackToMap() { Popped += "Map"; }
    }

    // A fresh world with the managers Match3Application makes, and the player at the stage.
    static void Start(int stage, int available)
    {
        Harness.Start();
        new CapsConfig();
        CapsConfig.Instance.LoadItems();
        CapsConfig.Instance.LoadBlockerDatas();
        GlobalVars.Ads = new LandeTroAdapter();
        new ServerFlag();
        new RiddleManager();
        new TimeStageManager();
        new SubscribeManager();
        new FestivalManager();
        FestivalManager.Instance.christmasActivity.IsActive = false;
        new ItemTimeLimitManager();
        new CollectionManager();
        new ChasingManager();
        new CloudLoginManager();
        new CameraEffectManager();
        new GameUserItemManager();
        new HudManager();
        new MapController();
        LocalUser.Current = new LocalUser { StageAvailableCount = available, StageStars = new int[100] };
        GlobalVars.CurStageNum = stage;
        GlobalVars.CurStageData = null;
        GlobalVars.CurAppFlow = TAppFlow.Map;
        GlobalVars.StartStageItem = new PurchasedItem[3];
        GlobalVars.FreeStartStageItem = PurchasedItem.None;
        HeartManager.HeartCount = 5;
    }

    // The level of the stage, entered as the game state does it.
    static LevelState EnterLevel(int stage)
    {
        Start(stage, stage);
        BaseApplication.BaseSingleton.ChangeState((int)StateEnum.Game);
        LevelState state = new LevelState();
        GameState.Instance = state;
        BaseApplication.BaseSingleton.mCurGameState = state;
        state.GameArea = UnityEngine.Object.Instantiate(Resources.Load("StartObjects/GameArea")) as GameObject;
        state.GameArea.transform.parent = UIWindowManager.Singleton.GameAnchorObject[1].transform;
        GlobalVars.CurStageData = StageData.CreateStageData();
        GlobalVars.CurStageData.LoadCurrentStage();
        new GameLogic();
        GameLogic.Singleton.Init(-1);
        GameLogic.Singleton.PlayStartEffect();
        return state;
    }

    [Fact]
    public void D6_PlayOnOfferShowsPriceAndTargetAndTakesEachClickOnce()
    {
        LevelState state = EnterLevel(1);
        UIGameEndConfirm window = UIWindowManager.Singleton.GetUIWindow<UIGameEndConfirm>();
        int pay = 0, video = 0, close = 0;
        window.SetButtonEvent(() => close++, () => pay++, () => video++);
        window.SetVideoState(0, 5, "");
        window.ShowNormal(TBlockColor.Red, 7);
        state.PopUpWindow(window);
        string shown = Harness.Run("show");
        Assert.Contains("LabelPrice = 900", shown);
        Assert.Contains("NormalItemIcon : Item5", shown);
        Assert.Contains("NormalItemCount = x7", shown);
        Assert.Contains("LabelWatch = Watch Video", shown);
        Harness.Run("click UIGameEndConfirm/PlayOnWithPayBtn\nclick UIGameEndConfirm/PlayOnWithPayBtn\nclick UIGameEndConfirm/PlayOnWithVideo\nclick UIGameEndConfirm/PlayOnWithVideo");
        Assert.Equal(1, pay);
        Assert.Equal(1, video);
        Harness.Run("click UIGameEndConfirm/ButtonClose");
        Assert.Equal(1, close);
        Assert.False(window.Visible);
    }

    [Fact]
    public void D6_VideoWaitsForTheServerCooldown()
    {
        LevelState state = EnterLevel(1);
        Engine.RunSeconds(2);
        UIGameEndConfirm window = UIWindowManager.Singleton.GetUIWindow<UIGameEndConfirm>();
        int video = 0;
        window.SetButtonEvent(null, null, () => video++);
        // Watched a second ago; the server's 5 minutes replace the 1 minute given.
        window.SetVideoState(1f, 1, "");
        state.PopUpWindow(window);
        Assert.Contains("LabelVideo = 00:04:58", Harness.Run("wait 0.1\nshow"));
        Harness.Run("click UIGameEndConfirm/PlayOnWithVideo");
        Assert.Equal(0, video);
        Harness.Run("wait 300\nclick UIGameEndConfirm/PlayOnWithVideo");
        Assert.Equal(1, video);
    }

    [Fact]
    public void D7_GiveUpPlaysTheFailThenOpensTheRetry()
    {
        LevelState state = EnterLevel(1);
        GameLogic.Singleton.SetGameFailReason(TGameFailReason.CanNotRestore);
        state.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIGameEndSpecial>());
        Assert.Contains("Title = No more moves possible!", Harness.Run("show"));
        Harness.Run("click UIGameEndSpecial/GiveUpBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGameEndSpecial>());
        Assert.Equal(UIStageTarget.TargetMode.GameFailed, UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().Mode);
        Assert.Contains("GameFailed", AudioController.SoundsPlayed);
        Assert.True(GameLogic.Singleton.IsStageFinish());
        Harness.Run("wait 1.2");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIStageTarget>());
        Assert.Equal("", state.Popped);
        Harness.Run("wait 0.2");
        Assert.Equal("Retry", state.Popped);
    }

    [Fact]
    public void D7_ChallengeGiveUpOpensTheChallengeStage()
    {
        LevelState state = EnterLevel(1);
        GlobalVars.CurAppFlow = TAppFlow.GameMode_Challenge;
        GameLogic.Singleton.SetGameFailReason(TGameFailReason.ScoreNotEnough);
        state.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIGameEndSpecial>());
        Assert.Contains("Title = Not enough points!", Harness.Run("show"));
        Harness.Run("click UIGameEndSpecial/GiveUpBtn\nwait 1.5");
        Assert.Equal("Challenge", state.Popped);
    }

    [Fact]
    public void D10_RunnerPassesTheCompetitorsAndTheRankCountsDown()
    {
        Start(40, 40);
        LocalUser.Current.LocalHead = "7";
        ChallengeManager.CurrChallengeProgress = 3;
        GameObject layer = new GameObject("Hills");
        layer.AddComponent<LayerMovement>().speed = -100;
        UIPassOthers window = UIWindowManager.Singleton.GetUIWindow<UIPassOthers>();
        window.ShowWindow();
        window.SetMyPos(10, 4);
        Assert.NotNull(window.AddCompetitor("Ann"));
        // The second runner comes from far behind, so the first is passed long before it.
        window.AddCompetitor("Bob").transform.parent.LocalPositionX(1500f);
        window.ChangeRunState(RunState.Passing);
        Harness.Run("wait 1");
        Assert.Equal(2f, UIPassOthers.SceneMoveSpeed);
        Transform runner = window.mUIObject.transform.Find("Dog");
        Assert.InRange(runner.localPosition.x, -305f, -295f);
        Assert.InRange(layer.transform.localPosition.x, -110f, -90f);
        Assert.Equal("7", runner.Find("SocialHead").GetComponent<SocialHeadTexture>().HeadUrl);
        // The rank never passes the runner still ahead, and ends at the rank given.
        UILabel rank = runner.Find("NoLabel").GetComponent<UILabel>();
        for (int i = 0; i < 420; i++)
        {
            Engine.Step();
            Assert.InRange(int.Parse(rank.text.Substring(3)), 4, 10);
        }
        Assert.Equal("No.4", rank.text);
        Assert.Equal(450f, runner.localPosition.x);
    }

    [Fact]
    public void D11_BlockerCompleteCountsStarsAndUnlocksTheBlocker()
    {
        Start(4, 4);
        LocalUser.Current.StageStars = new[] { 3, 2, 3, 1, 3 };
        GlobalVars.CurBlockerIndex = 1;
        LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIBlockComplete>());
        Assert.Contains("StarCount = [88ff88]9[-]/100", Harness.Run("show"));
        Harness.Run("click UIBlockComplete/ConfirmBtn");
        Assert.Equal(2, DB.GetInt("UnlockedBlockers"));
        Assert.Equal(2, GlobalVars.CurBlockerIndex);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIBlockComplete>());
    }
}
