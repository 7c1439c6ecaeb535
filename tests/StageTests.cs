/*
 * Tests for the stage info window, booster choice, playing and closing a stage, the gift video,
 * the level-end windows, the tutorial fail screen, the challenge race and the blocker window. Each
 * test first writes saved values, either through Map or through BoardTests.Enter, and then drives
 * the game with Harness commands such as click, drag and wait. It then checks the text that "show"
 * prints, along with shared static state such as GlobalVars, DB and the singletons. Saved values
 * must be written inside the callback, before the map is built, so that the screens read them when
 * they open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Stage info and the level-end windows (issue 5), reached from the map and the level as the player
// reaches them, and clicked through the start's commands.
public class StageTests
{
    // The map of a player who has reached stage available, past the blockers before it.
    static void Map(int available, Action save = null)
    {
        // Harness.Map runs the callback to write saved values before it builds the map. The
        // blocker count is (available - 1) / 20, so 20 stages give 0 blockers, 21 give 1 and 45
        // give 2, which places one blocker every twenty stages.
        Harness.Map(() =>
        {
            DB.SetInt("StageAvailableCount", available);
            DB.SetInt("UnlockedBlockers", (available - 1) / 20);
            // The extra writes run after the two counts, so a test can overwrite either of them.
            save?.Invoke();
        });
    }

    // The map's stage click: LoginStateDefaultImpl.PopUpStageInfo.
    static UIStageInfo PopStageInfo(int stage)
    {
        // Clicks the stage button through the harness and returns the window instance. Later tests
        // close and reopen this same instance and keep reading its children.
        Harness.Run("click Map/Stage" + stage);
        return UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
    }

    static T Child<T>(UIWindow window, string name)
    {
        // Looks up a named child component of the window, so tests can read sprite names, enabled
        // flags and positions directly.
        return window.GetChildComponent<T>(name);
    }

    [Fact]
    public void D1_StageInfoShowsTheStageStarsGoalsAndBoosters()
    {
        // The second stars entry, 2, belongs to stage 2, so Star2 shows and Star3 stays hidden.
        // The three owned extra-move boosters appear as Item1Cost = 3.
        Map(7, () =>
        {
            DB.SetIntArray("StageStars", new[] { 3, 2 });
            DB.SetInt("Item_ItemPreGame_PlusStep", 3);
        });
        UIStageInfo info = PopStageInfo(2);
        // The one-second wait lets the goal icons finish flying in after the board effect, before
        // the dump is taken.
        string shown = Harness.Run("wait 1;show");
        Assert.Contains("StageLabel = Level 2", shown);
        Assert.Contains("WindowTitle : BoardTitleLevel", shown);
        Assert.Contains("Item1Cost = 3", shown);
        Assert.Contains("State1 : CheckBg", shown);
        Assert.Equal("ItemPreGame_PlusStep", Child<UIButton>(info, "Item1Btn").normalSprite);
        Assert.Equal("ItemPreGame_Locked", Child<UIButton>(info, "Item3Btn").normalSprite);
        Assert.False(Child<UIButton>(info, "Item3Btn").isEnabled);
        // Stage 2 collects green and yellow pieces; both goals fly in after the board's effect.
        Assert.Contains("TargetItem1 : Item2", shown);
        Assert.Contains("TargetItem2 : Item4", shown);
        // With two goals, the first one sits 35 units left of centre.
        Assert.Equal(-35f, Child<Transform>(info, "TargetItem1").localPosition.x);
        Assert.True(Child<UISprite>(info, "Star2").enabled);
        Assert.False(Child<UISprite>(info, "Star3").enabled);
        Assert.Contains("Horn3 : ", shown);
        Assert.DoesNotContain("Horn2 : ", shown);
        // No video cooling down: the countdown stays hidden in its tip.
        Assert.DoesNotContain("GiftCountDown", shown);
    }

    [Fact]
    public void D1_HardStageGetsTheDevilLook()
    {
        Map(8);
        // The stage data is replaced after the map is built but before the window opens, so the
        // window reads these goals. Only slots 1 and 3 have counts, red and blue. Red shows as
        // Item5, the same icon the play-on offer uses for red below.
        GlobalVars.CurStageData = new StageData { LoadedStageNum = 8, CollectCount = new[] { 0, 5, 0, 9 }, CollectColors = new[] { TBlockColor.None, TBlockColor.Red, TBlockColor.None, TBlockColor.Blue } };
        UIStageInfo info = PopStageInfo(8);
        string shown = Harness.Run("wait 1;show");
        Assert.Contains("WindowTitle : title-difficult", shown);
        Assert.Equal("btn-play-devil", Child<UIButton>(info, "PlayBtn").normalSprite);
        // A hard stage hides the whole star board, not just its stars.
        Assert.False(Child<Transform>(info, "StarBoard").gameObject.activeSelf);
        // The two goals are shown side by side whatever their slots.
        Assert.Contains("TargetItem1 : Item5", shown);
        Assert.Contains("TargetItem2 : Item3", shown);
    }

    [Fact]
    public void D2_BoostersToggleAndOneNotOwnedOpensTheShop()
    {
        // Stage 20 sits below the first blocker, since (20 - 1) / 20 = 0, and three extra-move
        // boosters are owned. Booster buttons map to StartStageItem slots from zero, so Item1Btn
        // fills slot 0 and Item3Btn fills slot 2.
        Map(20, () => DB.SetInt("Item_ItemPreGame_PlusStep", 3));
        UIStageInfo info = PopStageInfo(20);
        string shown = Harness.Run("click UIStageInfo/Item1Btn;show");
        Assert.Equal(PurchasedItem.ItemPreGame_PlusStep, GlobalVars.StartStageItem[0]);
        Assert.Contains("State1 : CheckSelect", shown);
        Assert.DoesNotContain("Item1Cost", shown);
        // A second click on a chosen booster clears its slot again.
        Harness.Run("click UIStageInfo/Item1Btn");
        Assert.Equal(PurchasedItem.None, GlobalVars.StartStageItem[0]);
        // No bomb booster is owned. Clicking it still records the choice in slot 2 and in
        // UsingItem, and it opens the purchase window with the pre-game cart.
        Harness.Run("click UIStageInfo/Item3Btn");
        Assert.Equal(PurchasedItem.ItemPreGame_AddBomb, GlobalVars.StartStageItem[2]);
        Assert.Equal(PurchasedItem.ItemPreGame_AddBomb, GlobalVars.UsingItem);
        Assert.Equal("UIPreGame", PaymentManager.GetInstance().CartType);
        // The purchase window becomes the current popup while the stage info stays visible beneath
        // it.
        Assert.Same(UIWindowManager.Singleton.GetUIWindow<UIGetItem>(), LoginState.Instance.GetPopUpWindow());
        Assert.True(info.Visible);
    }

    [Fact]
    public void D2_LockedBoosterIsRefused()
    {
        // At stage 9 the second booster refuses the click even though two are owned, so its slot
        // stays empty.
        Map(9, () => DB.SetInt("Item_ItemPreGame_AddEatColor", 2));
        PopStageInfo(9);
        Harness.Run("click UIStageInfo/Item2Btn");
        Assert.Equal(PurchasedItem.None, GlobalVars.StartStageItem[1]);
    }

    [Fact]
    public void D2_ChosenBoostersAreUsedUpWhenTheLevelStarts()
    {
        Map(20, () => DB.SetInt("Item_ItemPreGame_PlusStep", 1));
        PopStageInfo(20);
        Harness.Run("click UIStageInfo/Item1Btn");
        // Slot 1 is written directly without owning any colour eaters. This shows that an unowned
        // choice is dropped at start rather than placed.
        GlobalVars.StartStageItem[1] = PurchasedItem.ItemPreGame_AddEatColor;
        GlobalVars.FreeStartStageItem = PurchasedItem.ItemPreGame_AddBomb;
        // The dump opens with 25 steps, five more than the stage gives. A single '*' in the dump,
        // so two pieces after Split, means exactly one bomb was placed. The owned extra-move
        // booster drops from 1 to 0, and the free item is cleared once used.
        Harness.Run("click UIStageInfo/PlayBtn;wait 2");
        // Extra moves add five; the free bomb is placed; the colour eater none owned is not.
        Assert.StartsWith("Steps 25", GameLogic.Singleton.DumpBoard());
        Assert.Equal(2, GameLogic.Singleton.DumpBoard().Split('*').Length);
        Assert.Equal(0, GameUserItemManager.Instance.GetItemCount(PurchasedItem.ItemPreGame_PlusStep));
        Assert.Equal(PurchasedItem.None, GlobalVars.FreeStartStageItem);
    }

    [Fact]
    public void D3_GiftVideoCountsDownThenGrantsAFreeBooster()
    {
        // The last watch was 100 seconds ago and the countdown reads 01:20, so the cooldown is 180
        // seconds (100 + 80), and the ad button stays hidden.
        Map(45, () => DB.SetLong("LastWatchGiftTickL", DateTime.Now.Ticks - 100 * TimeSpan.TicksPerSecond));
        UIStageInfo info = PopStageInfo(45);
        string shown = Harness.Run("wait 0.1;show");
        Assert.Contains("GiftCountDown = 01:20", shown);
        Assert.False(Child<Transform>(info, "AdBtn").gameObject.activeSelf);
        // Moving the last watch 200 seconds back passes the 180-second cooldown, so the reopened
        // window shows the ad button.
        LocalUser.Current.LastWatchGiftTick = DateTime.Now.Ticks - 200 * TimeSpan.TicksPerSecond;
        Harness.Run("click UIStageInfo/CloseBtn;click Map/Stage45");
        Assert.True(Child<Transform>(info, "AdBtn").gameObject.activeSelf);
        Harness.Run("click UIStageInfo/AdBtn;wait 0.1");
        // The free booster is granted only when the message box's OK is clicked, not when the
        // video ends.
        Assert.Contains("Message = You got a free ", Harness.Run("show"));
        Assert.Equal(PurchasedItem.None, GlobalVars.FreeStartStageItem);
        Harness.Run("click UIMessageBox/OkBtn");
        PurchasedItem free = GlobalVars.FreeStartStageItem;
        Assert.NotEqual(PurchasedItem.None, free);
        // The slot comes from the booster's offset from PlusStep. For example, AddBomb gives slot
        // 2, whose state sprite is State3, the same one the close test checks.
        int slot = free - PurchasedItem.ItemPreGame_PlusStep;
        Assert.Equal("CheckSelectFree", Child<UISprite>(info, "State" + (slot + 1)).spriteName);
        Assert.Equal(14f, LocalUser.Current.PayScore);
        Assert.Contains("video freeItem", LandeTroADS.Instance.Shown);
    }

    [Fact]
    public void D4_PlaySpendsAHeartAndEntersTheLevel()
    {
        // Two quick clicks on Play spend only one heart, taking it from 5 to 4, and record a
        // single play. The loading window shows first, and the game state follows within half a
        // second.
        Map(3);
        PopStageInfo(2);
        Harness.Run("click UIStageInfo/PlayBtn;click UIStageInfo/PlayBtn");
        Assert.Equal(4, HeartManager.HeartCount);
        Assert.True(UIWindowManager.Singleton.IsVisible<UILoading>());
        Assert.Equal(TAppFlow.GameMode_Normal, GlobalVars.CurAppFlow);
        Assert.Equal(1, LocalUser.Current.GameStatistics.GetStageStatistics().PlayCount);
        Harness.Run("wait 0.5");
        Assert.Equal(StateEnum.Game, BaseApplication.BaseSingleton.CurStateEnum);
    }

    [Fact]
    public void D4_CloseDropsTheChosenBoostersButKeepsTheFreeOne()
    {
        // A free bomb set before opening shows on the third state sprite as free. Closing drops
        // the chosen extra moves but keeps the free bomb, and no heart is spent.
        Map(20, () => DB.SetInt("Item_ItemPreGame_PlusStep", 3));
        GlobalVars.FreeStartStageItem = PurchasedItem.ItemPreGame_AddBomb;
        UIStageInfo info = PopStageInfo(20);
        Assert.Equal("CheckSelectFree", Child<UISprite>(info, "State3").spriteName);
        Harness.Run("click UIStageInfo/Item1Btn;click UIStageInfo/CloseBtn");
        Assert.False(info.Visible);
        Assert.Equal(PurchasedItem.None, GlobalVars.StartStageItem[0]);
        Assert.Equal(PurchasedItem.ItemPreGame_AddBomb, GlobalVars.FreeStartStageItem);
        Assert.Equal(5, HeartManager.HeartCount);
    }

    [Fact]
    public void D4_InALevelPlayRestartsAndCloseGoesToTheMap()
    {
        // Inside a level the window is popped through GameState. Play hides it and the level keeps
        // its playing state, while Close leaves for the map after the two-second wait.
        BoardTests.Enter(1);
        UIStageInfo info = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
        GameState.Instance.PopUpWindow(info);
        Harness.Run("click UIStageInfo/PlayBtn");
        Assert.False(info.Visible);
        Assert.Equal(TGameFlow.EGameState_Playing, GameLogic.Singleton.GetGameFlow());
        GameState.Instance.PopUpWindow(info);
        Assert.Contains("[Map]", Harness.Run("click UIStageInfo/CloseBtn;wait 2;show"));
    }

    [Fact]
    public void D5_BottomPanelAndChasingTipFollowTheProgress()
    {
        // The chasing values are written before the map is built. The cloud user, the scores and
        // the time-stage flag are set afterwards, but before the window opens, because the window
        // reads them when it pops up.
        Map(35, () =>
        {
            DB.SetInt(ChasingManager.Key_State, (int)ChasingManager.ChasingState.GetBox);
            DB.SetInt(ChasingManager.Key_Key_Stage, 38);
            DB.SetLong(ChasingManager.Key_Key_Time, DateTime.Now.Ticks);
        });
        CloudLoginManager.Instance.CurrLoginState = KiiLoginState.LoginSuccess;
        CloudLoginManager.Instance.CurrentUser = new CloudUserData();
        // Score arrays are indexed from zero, so index 34 holds stage 35 for both the friend and
        // the local player.
        CloudLoginManager.Instance.CurrentUser.Friends.Add(new CloudFriendData { DisplayName = "Ann", Scores = new int[100] });
        CloudLoginManager.Instance.CurrentUser.Friends[0].Scores[34] = 5000;
        LocalUser.Current.StageScores = new int[100];
        LocalUser.Current.StageScores[34] = 1200;
        TimeStageManager.Instance.Active = true;
        UIStageInfo info = PopStageInfo(35);
        // While the time stage is active, its panel takes the bottom place and no rank panel or
        // chasing tip appears.
        Assert.True(UIWindowManager.Singleton.IsVisible<UITimeStage>());
        string shown = Harness.Run("show");
        Assert.Contains("LabelStageCount = 3", shown);
        LoginState.Instance.ClosePopUpWindow();
        Assert.False(UIWindowManager.Singleton.IsVisible<UITimeStage>());
        Assert.False(UIWindowManager.Singleton.IsVisible<UIChasingTip>());
        TimeStageManager.Instance.Active = false;
        ChasingManager.Instance.State = ChasingManager.ChasingState.StartChasing;
        // With the time stage off, the logged-in player gets the rank panel. The friend's 5000 is
        // listed first and the player's own 1200 second.
        LoginState.Instance.PopUpWindow(info);
        Assert.True(UIWindowManager.Singleton.IsVisible<UIRankBottom>());
        shown = Harness.Run("show");
        Assert.Contains("Name1 = Ann", shown);
        Assert.Contains("Score2 = 1200", shown);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIChasingTip>());
        LoginState.Instance.ClosePopUpWindow();
        // When offline, reopening the same window shows no rank panel.
        CloudLoginManager.Instance.CurrLoginState = KiiLoginState.OffLine;
        LoginState.Instance.PopUpWindow(info);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIRankBottom>());
    }

    [Fact]
    public void D5_EarlyStagesShowTheGiftGuideUntilItIsSkipped()
    {
        // On early stages a logged-in player sees the gift guide. JumpGiftGuide is written after
        // the map is built, and the guide gives way to the rank panel on the next popup, which
        // shows the flag is read each time the window opens.
        Map(3);
        CloudLoginManager.Instance.CurrLoginState = KiiLoginState.LoginSuccess;
        CloudLoginManager.Instance.CurrentUser = new CloudUserData();
        UIStageInfo info = PopStageInfo(3);
        Assert.True(UIWindowManager.Singleton.IsVisible<UIGiftGuide>());
        LoginState.Instance.ClosePopUpWindow();
        DB.SetInt("JumpGiftGuide", 1);
        LoginState.Instance.PopUpWindow(info);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGiftGuide>());
        Assert.True(UIWindowManager.Singleton.IsVisible<UIRankBottom>());
    }

    [Fact]
    public void D6_PlayOnOfferShowsPriceAndTargetAndTakesEachClickOnce()
    {
        // Each callback only counts its calls, so the test sees how many times each button fires.
        // A last-watch time of 0 leaves the video available, and a red goal of 7 shows as Item5
        // with x7.
        BoardTests.Enter(1);
        UIGameEndConfirm window = UIWindowManager.Singleton.GetUIWindow<UIGameEndConfirm>();
        int pay = 0, video = 0, close = 0;
        window.SetButtonEvent(() => close++, () => pay++, () => video++);
        window.SetVideoState(0, 5, "");
        window.ShowNormal(TBlockColor.Red, 7);
        GameState.Instance.PopUpWindow(window);
        string shown = Harness.Run("show");
        Assert.Contains("LabelPrice = 900", shown);
        Assert.Contains("NormalItemIcon : Item5", shown);
        Assert.Contains("NormalItemCount = x7", shown);
        Assert.Contains("LabelWatch = Watch Video", shown);
        // Every button is clicked twice, but each callback fires once.
        Harness.Run("click UIGameEndConfirm/PlayOnWithPayBtn;click UIGameEndConfirm/PlayOnWithPayBtn;click UIGameEndConfirm/PlayOnWithVideo;click UIGameEndConfirm/PlayOnWithVideo");
        Assert.Equal(1, pay);
        Assert.Equal(1, video);
        Harness.Run("click UIGameEndConfirm/ButtonClose");
        Assert.Equal(1, close);
        Assert.False(window.Visible);
    }

    [Fact]
    public void D6_OutOfStepsOffersPlayOnAndClosingLosesTheLevel()
    {
        // With a one-step limit, a single drag uses up the moves and brings the play-on offer.
        // Closing it loses the level and opens the retry window.
        BoardTests.Enter(1, s => s.StepLimit = 1);
        Assert.Contains("NormalItemCount = x", Harness.Run("drag Cell_4_3 Cell_5_3;wait 3;show"));
        Harness.Run("click UIGameEndConfirm/ButtonClose;wait 2");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIRetry>());
    }

    [Fact]
    public void D6_VideoWaitsForTheServerCooldown()
    {
        // The last watch was one second ago, and the 5-minute server cooldown replaces the 1
        // given. About 298.9 seconds remain after the extra 0.1-second wait, and the label shows
        // 00:04:58, cutting off the fraction.
        BoardTests.Enter(1);
        UIGameEndConfirm window = UIWindowManager.Singleton.GetUIWindow<UIGameEndConfirm>();
        int video = 0;
        window.SetButtonEvent(null, null, () => video++);
        // Watched a second ago; the server's 5 minutes replace the 1 minute given.
        window.SetVideoState(Time.realtimeSinceStartup - 1f, 1, "");
        GameState.Instance.PopUpWindow(window);
        Assert.Contains("LabelVideo = 00:04:58", Harness.Run("wait 0.1;show"));
        Harness.Run("click UIGameEndConfirm/PlayOnWithVideo");
        Assert.Equal(0, video);
        // The click during cooldown does nothing; after 300 seconds the next click fires once.
        Harness.Run("wait 300;click UIGameEndConfirm/PlayOnWithVideo");
        Assert.Equal(1, video);
    }

    [Fact]
    public void D7_GiveUpPlaysTheFailThenOpensTheRetry()
    {
        // Giving up hides the special window, shows the failed target, plays the fail sound and
        // finishes the stage. The retry window appears only between 1.2 and 1.4 seconds later.
        BoardTests.Enter(1);
        GameLogic.Singleton.SetGameFailReason(TGameFailReason.CanNotRestore);
        GameState.Instance.PopUpGameEndSpecialUI();
        Assert.Contains("Title = No more moves possible!", Harness.Run("show"));
        Harness.Run("click UIGameEndSpecial/GiveUpBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGameEndSpecial>());
        Assert.Equal(UIStageTarget.TargetMode.GameFailed, UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().Mode);
        Assert.Contains("GameFailed", AudioController.SoundsPlayed);
        Assert.True(GameLogic.Singleton.IsStageFinish());
        Harness.Run("wait 1.2");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIStageTarget>());
        Assert.False(UIWindowManager.Singleton.IsVisible<UIRetry>());
        Harness.Run("wait 0.2");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIRetry>());
    }

    [Fact]
    public void D7_ChallengeGiveUpOpensTheChallengeStage()
    {
        // The challenge flow is set after entering the level, so giving up there leads to the
        // challenge stage instead of the retry window.
        BoardTests.Enter(1);
        GlobalVars.CurAppFlow = TAppFlow.GameMode_Challenge;
        GameLogic.Singleton.SetGameFailReason(TGameFailReason.ScoreNotEnough);
        GameState.Instance.PopUpGameEndSpecialUI();
        Assert.Contains("Title = Not enough points!", Harness.Run("show"));
        Harness.Run("click UIGameEndSpecial/GiveUpBtn;wait 1.5");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIChallengeStage>());
    }

    [Fact]
    public void D8_TheGameEndWindowHidesForTheVideoOfferAndComesBack()
    {
        // A goal of three in the first slot is met by the first drag, so the game-end window
        // opens. It hides while the video offer shows and returns once the five-move video has
        // played.
        BoardTests.Enter(1, s => s.CollectCount = new[] { 3, 0, 0, 0 });
        UIGameEnd end = UIWindowManager.Singleton.GetUIWindow<UIGameEnd>();
        Harness.Run("drag Cell_4_3 Cell_5_3;wait 3;click UIGameEnd/WatchVideoBtn");
        Assert.False(end.Visible);
        Harness.Run("click UIGameEndWatchVideo/PlayVideoBtn;wait 0.1");
        Assert.Contains("video fiveMoves", LandeTroADS.Instance.Shown);
        Assert.True(end.Visible);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGameEndWatchVideo>());
    }

    [Fact]
    public void D9_ALostTutorialStageOffersHelpAndRestarts()
    {
        // Stage 3 with a one-step limit loses after one move. Closing the offer opens the tutorial
        // fail window instead of the retry window, and Try Again restarts the level with its one
        // step and the hearts down to 3.
        BoardTests.Enter(3, s => s.StepLimit = 1);
        Harness.Run("drag Cell_4_6 Cell_5_6;wait 3;click UIGameEndConfirm/ButtonClose;wait 1.5");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIRetry>());
        Harness.Run("click UIFailedFTUE/NeedHelpBtn");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIHowToPlay>());
        Harness.Run("click UIHowToPlay/CloseBtn;click UIFailedFTUE/TryAgainBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIFailedFTUE>());
        Assert.Equal(3, HeartManager.HeartCount);
        Assert.StartsWith("Steps 1 |", GameLogic.Singleton.DumpBoard());
        Assert.Equal(TGameFlow.EGameState_Playing, GameLogic.Singleton.GetGameFlow());
    }

    [Fact]
    public void D10_RunnerPassesTheCompetitorsAndTheRankCountsDown()
    {
        // A layer speed of -100 per second puts the hills near -100 after one second. SetMyPos
        // moves the rank from 10 to 4, and the head set here becomes the runner's head.
        Map(40);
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
        // The rank never passes the runner still ahead, and ends at the rank given; it counts down
        // to the runner ahead over a second from the first overtake (its first step at 0.2 s).
        UILabel rank = runner.Find("NoLabel").GetComponent<UILabel>();
        int counting = 0;
        // The text "No.N" is parsed from its fourth character. Frames that show ranks 6 to 9 are
        // counted, and 22 to 26 of them bound how long the countdown stays between the two
        // overtakes.
        for (int i = 0; i < 420; i++)
        {
            Engine.Step();
            int shown = int.Parse(rank.text.Substring(3));
            Assert.InRange(shown, 4, 10);
            counting += shown > 5 && shown < 10 ? 1 : 0;
        }
        Assert.InRange(counting, 22, 26);
        Assert.Equal("No.4", rank.text);
        // After the 420 steps the rank has settled at the given 4 and the runner at x = 450.
        Assert.Equal(450f, runner.localPosition.x);
    }

    [Fact]
    public void D10_ARaceStartedAfterAFailedOneRuns()
    {
        // The runner reaches its fail mark after 2.3 seconds and the fail ends 2 seconds later, at
        // 4.3 seconds. By 4.5 seconds the scene is stopped and the flag shows progress 3 as "4".
        Map(40);
        UIPassOthers window = UIWindowManager.Singleton.GetUIWindow<UIPassOthers>();
        window.ShowWindow();
        ChallengeManager.CurrChallengeProgress = 3;
        window.ChangeRunState(RunState.FailedRunning);
        // The runner reaches its fail mark after 2.3 s, and the fail ends 2 s later.
        Harness.Run("wait 4.5");
        Assert.Equal(0f, UIPassOthers.SceneMoveSpeed);
        Assert.Equal("4", window.mUIObject.transform.Find("Flag/StageNumLabel").GetComponent<UILabel>().text);
        // A passing run started after the failed one still moves the scene at speed 2.
        window.ChangeRunState(RunState.Passing);
        Harness.Run("wait 1.1");
        Assert.Equal(2f, UIPassOthers.SceneMoveSpeed);
    }

    [Fact]
    public void D11_BlockerCompleteCountsStarsAndUnlocksTheBlocker()
    {
        // Harness.Map is used instead of Map, which would already write one unlocked blocker for
        // 21 stages, because (21 - 1) / 20 = 1. The stars total 3 + 2 + 3 + 1 plus sixteen threes,
        // which is 9 + 48 = 57, against the 50 the blocker needs.
        Harness.Map(() =>
        {
            DB.SetInt("StageAvailableCount", 21);
            DB.SetIntArray("StageStars", new[] { 3, 2, 3, 1, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3 });
        });
        Assert.Contains("StarCount = [88ff88]57[-]/50", Harness.Run("click Map/Blocker;show"));
        // Confirming unlocks the first blocker in the saved values and in GlobalVars, and closes
        // the window.
        Harness.Run("click UIBlockComplete/ConfirmBtn");
        Assert.Equal(1, DB.GetInt("UnlockedBlockers"));
        Assert.Equal(1, GlobalVars.CurBlockerIndex);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIBlockComplete>());
    }

    [Fact]
    public void D5_TimeStageFlagShowsItsPanelPastStage29()
    {
        // Runs the whole program on its own data folder with the time-stage server flag on. Stage
        // 30 then opens its stage info with the time-stage panel and without the rank panel.
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 30);
            DB.SetInt("UnlockedBlockers", 1);
            DB.SetInt("ServerFlag_OpenTimeStage", 1);
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click Map/Stage30;show");
        Assert.Contains("[UIStageInfo]", output);
        Assert.Contains("[UITimeStage]", output);
        Assert.DoesNotContain("[UIRankBottom]", output);
    }

    [Fact]
    public void D10_PassedPlayersRunWithTheirNames()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () => DB.SetInt("StageAvailableCount", 20));
        // The seeded ranking has two entries. Winning stage 1 in a challenge makes the race show
        // both of their names over the passed runners.
        File.WriteAllText(Path.Combine(data, "kii-seed.json"), "{\"Buckets\":{\"ChallengeRank\":[{\"Id\":\"a\",\"Fields\":{\"user\":\"amy\",\"score\":1}},{\"Id\":\"b\",\"Fields\":{\"user\":\"bob\",\"score\":1}}]}}");
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click ChallengeBtn;wait 1;click UIChallengeList/StartBtn;wait 2;"
            + StartTests.WinStage1 + "wait 3;show");
        Assert.Contains("SocialHead/UserName = amy", output);
        Assert.Contains("SocialHead/UserName = bob", output);
    }

    [Fact]
    public void D10_RaceCompetitorsRunAtTheirOwnSpeeds()
    {
        Map(40);
        UIPassOthers race = UIWindowManager.Singleton.GetUIWindow<UIPassOthers>();
        race.ShowWindow();
        race.SetMyPos(6, 1);
        // Each competitor's parent transform is what moves, so its x before and after one second
        // gives that runner's distance.
        List<Transform> runners = Enumerable.Range(1, 5).Select(i => race.AddCompetitor("p" + i).transform.parent).ToList();
        race.ChangeRunState(RunState.Passing);
        List<float> from = runners.Select(r => r.localPosition.x).ToList();
        Engine.RunSeconds(1f);
        // Rounding the distances to two places and finding more than one distinct value shows the
        // runners do not all share one speed.
        Assert.True(runners.Select((r, i) => Math.Round(r.localPosition.x - from[i], 2)).Distinct().Count() > 1);
    }

    [Fact]
    public void HardStageFirstWinGrantsItsDevilReward()
    {
        // Plays saved hard stage 8 to a win with a fixed move list, then goes to the map with
        // Next. Only the last HUD dump is checked, and it shows the devil reward of 100 coins and
        // 10 pet points.
        string output = StartTests.Play(BoardTests.Saved(8), "wait 1;click UILogin/StartBtn;click Map/Stage8;click UIStageInfo/PlayBtn;wait 2;"
            + BoardTests.Moves("5051 2535 5363 5363 3444 0203 0212 5565 3435 5253 4041 2232 2131 4050 5051 5161 1626 0203 0616 2526 2232")
            + "wait 3;click UIGameEnd/NextBtn;wait 1;show");
        string map = output.Substring(output.LastIndexOf("[UIHud]"));
        Assert.Contains("Coins = 100", map);
        Assert.Contains("PetPoint = 10", map);
    }

    [Fact]
    public void NewestHardStageLostShowsTheDevilRewardThenTheRetry()
    {
        string output = StartTests.Play(BoardTests.Saved(8), "wait 1;click UILogin/StartBtn;click Map/Stage8;click UIStageInfo/PlayBtn;wait 2;"
            + BoardTests.Moves("3242 2535 5051 3141 1525 3233 3233 5262 3031 1112 4353 3242 4050 2122 0102 3141 2131 2232 4050 0010")
            + "wait 3;click UIGameEndConfirm/ButtonClose;wait 3;back;wait 1;show;click UIDevilRewards/OkBtn;wait 1;show");
        // Carriage returns are removed so the line-break checks hold on any platform. The output
        // is split on the overlay marker: the second piece holds the reward window, and the third,
        // after OK, holds the retry window.
        string[] shown = output.Replace("\r", "").Split("[OverLayWindow]");
        Assert.Contains("[UIDevilRewards]\n  Coin = 100\n  PetPoint = 10", shown[1]);
        Assert.Contains("[UIRetry]", shown[2]);
    }
}
