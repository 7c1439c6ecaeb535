/*
 * Tests for the festival activities (Christmas and Halloween) and the key chase. Each test first
 * writes saved values into a fresh save, then loads the map or starts the whole program and checks
 * windows, labels, coins and saved keys. Map and SetChase fill the save before the managers read
 * it. OpenedDaysAgo starts a player's festival period. Part, Label and Sprite read widgets by a
 * "root/child/path" string. The StartTests-based cases run scripted command strings and search the
 * text dumped by each "show".
 */
using System;
using UnityEngine;
using Xunit;

// The festival activities and the chase windows (issue 8), in a start on the values saved for them.
public class FestivalTests
{
    // The map of a player at stage stageAvailable (past the blockers before it), on what save saved.
    static void Map(int stageAvailable, Action save = null)
    {
        // Blockers are unlocked one per 20 stages. At stage 25 this is (25 - 1) / 20 = 1, at 19 it
        // is 0 and at 42 it is 2. The save callback runs after these two writes, so it can
        // overwrite either key.
        Harness.Map(() =>
        {
            DB.SetInt("StageAvailableCount", stageAvailable);
            DB.SetInt("UnlockedBlockers", (stageAvailable - 1) / 20);
            save?.Invoke();
        });
    }

    static void OpenedDaysAgo(string festival, int days)
    {
        // The open date is stored as a current-culture date string under the shared key prefix
        // plus the festival name, set the given number of whole days before now.
        DB.SetString(FestivalActivity.Key_User_Open_Date + festival, Convert.ToString(DateTime.Now.AddDays(-days)));
    }

    // A part of the window, shown or not.
    static T Part<T>(string path)
    {
        // Splitting only at the first slash keeps the rest of the path whole.
        // "UIHalloweenReward/Item1/Label" gives the root "UIHalloweenReward" and the child path
        // "Item1/Label".
        string[] parts = path.Split(new[] { '/' }, 2);
        // GameObject.Find returns only active objects, so the root window must be showing. The
        // child is looked up under it by path.
        return UIToolkits.FindComponent<T>(GameObject.Find(parts[0]).transform, parts[1]);
    }

    static string Label(string path)
    {
        return Part<UILabel>(path).text;
    }

    static string Sprite(string path)
    {
        return Part<UISprite>(path).spriteName;
    }

    [Fact]
    public void G1_ChristmasMapGrantsTheLevelRewardAndStarBoxAndPlaysTheNextStage()
    {
        // With the period opened two days ago at stage 25, Christmas is open. Stage 5 is finished,
        // and the saved stars add up to 3+3+3+3+0 = 12.
        Map(25, () =>
        {
            OpenedDaysAgo("Christmas", 2);
            DB.SetInt("Key_FinishStageIdChristmas", 5);
            DB.SetString("Key_Stage_StarsChristmas", "3,3,3,3,0");
        });
        ChristmasActivity christmas = FestivalManager.Instance.christmasActivity;
        Assert.True(christmas.IsActive);
        // Opened 2 days ago with about 34 days left, so the player's period runs about 36 days
        // from its open date.
        Assert.InRange(christmas.GetActivityCountDown().TotalDays, 33.9, 34);

        Harness.Run("click MainBtn;click FestivalBtn");
        Assert.True(FestivalManager.Instance.isFestivalMode);
        // Entering the map grants the stage-5 level reward, marks it claimed, and sets a
        // free-heart time more than 29 minutes ahead.
        Assert.Equal(100, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("Key_Had_RewardChristmas5"));
        Assert.True(DB.GetLong(HeartManager.Key_Free_Heart_End) > DateTime.Now.AddMinutes(29).Ticks);
        Assert.Equal("christmas_map_1", Sprite("UIChristmasMap/MapBackground"));
        // The star label shows the sum of the saved star list (12). The energy label shows a full
        // count of 3.
        Assert.Equal("12", Label("UIChristmasMap/LabelStars"));
        Assert.Equal("3", Label("UIChristmasMap/LabelEnergy"));

        // The star box at 12 stars pays 50 more coins (100 to 150) and is marked under its star
        // count. Play then targets the stage after the finished one (5 + 1 = 6).
        Harness.Run("click UIChristmasMap/ButtonBox;click UIChristmasMap/ButtonPlay");
        Assert.Equal(150, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("Key_Had_RewardChristmas12"));
        Assert.Equal(6, FestivalManager.Instance.GetCurrentStageId());
    }

    [Fact]
    public void FestivalLevelEndShowsTheFestivalStage()
    {
        Map(25, () =>
        {
            OpenedDaysAgo("Christmas", 2);
            DB.SetInt("Key_FinishStageIdChristmas", 5);
        });
        // The script plays the stage after finished stage 5 and waits 2 seconds for the game-end
        // window. RefreshBoard is called directly before its stage label is read.
        Harness.Run("click MainBtn;click FestivalBtn;click UIChristmasMap/ButtonPlay;click UIStageInfo/PlayBtn;wait 2");
        UIGameEnd end = UIWindowManager.Singleton.GetUIWindow<UIGameEnd>();
        end.RefreshBoard();
        Assert.Equal("6", end.GetChildComponent<UILabel>("StageNum").text);
    }

    [Fact]
    public void LastRetryResetsTheRunAndTheEnergyRefillsADayLater()
    {
        Map(25, () =>
        {
            OpenedDaysAgo("Christmas", 2);
            DB.SetInt("Key_FinishStageIdChristmas", 7);
            DB.SetInt(ChristmasActivity.Key_Energy_Count, 1);
        });
        ChristmasActivity christmas = FestivalManager.Instance.christmasActivity;

        // With one retry left, a failure uses it up. It also resets the run: the finished stage
        // goes back to 0 and the current stage to 1.
        christmas.LevelFail();
        Assert.Equal(0, FestivalManager.Instance.GetActivityEnergy());
        Assert.Equal(0, DB.GetInt("Key_FinishStageIdChristmas"));
        Assert.Equal(1, christmas.currentStageId);
        Assert.Equal(0, christmas.energy.EnergyCount);

        // Moving the last energy use 25 hours back makes RefreshActive refill the saved count to
        // 3. The energy object's own count then reads 1, not 3.
        DB.SetLong("Key_Energy_UsedChristmas", DateTime.Now.AddHours(-25).Ticks);
        christmas.RefreshActive();
        Assert.Equal(3, DB.GetInt(ChristmasActivity.Key_Energy_Count));
        Assert.Equal(1, christmas.energy.EnergyCount);
    }

    [Fact]
    public void EnergyRefilledAtStartRestoresTheRetries()
    {
        // Both energy keys are empty, but the last use was more than a day ago. Reading the energy
        // at load must already give back all 3 retries.
        Map(25, () =>
        {
            OpenedDaysAgo("Christmas", 2);
            DB.SetInt(ChristmasActivity.Key_Energy_Count, 0);
            DB.SetInt("Key_EnergyChristmas", 0);
            DB.SetLong("Key_Energy_UsedChristmas", DateTime.Now.AddHours(-25).Ticks);
        });
        Assert.Equal(3, FestivalManager.Instance.GetActivityEnergy());
    }

    [Theory]
    [InlineData(0, 25, 2)]   // server switch off
    [InlineData(1, 19, 2)]   // below the open level
    [InlineData(1, 25, 40)]  // the player's own period is over
    public void ChristmasIsClosedByFlagLevelOrDate(int flag, int stage, int openedDaysAgo)
    {
        // The server flag is written under its key prefix. Any one case closes the activity: flag
        // 0, stage 19 (below the open level), or an open date 40 days back (past the ~36-day
        // period).
        Map(stage, () =>
        {
            DB.SetInt(ServerFlag.Key_Prefix + "OpenChristmas", flag);
            OpenedDaysAgo("Christmas", openedDaysAgo);
        });
        Assert.False(FestivalManager.Instance.christmasActivity.IsActive);
    }

    [Fact]
    public void ChristmasBelowItsOpenLevelLeavesThePlayersPeriodUnstarted()
    {
        Map(19);
        // Below the open level no open date is written, so the player's period starts only once
        // the level is reached.
        Assert.False(DB.HasKey(FestivalActivity.Key_User_Open_Date + "Christmas"));
    }

    [Fact]
    public void ClosedActivityClearsItsRunOnce()
    {
        // At stage 5 with no open date, Christmas is closed. Its finished stage, star list and
        // claimed-reward marks are cleared on load.
        Map(5, () =>
        {
            DB.SetInt("Key_FinishStageIdChristmas", 8);
            DB.SetString("Key_Stage_StarsChristmas", "3,3");
            DB.SetInt("Key_Had_RewardChristmas5", 1);
        });
        Assert.Equal(0, DB.GetInt("Key_FinishStageIdChristmas"));
        Assert.Equal(0, DB.GetInt("Key_Had_RewardChristmas5"));
        // After clearing, the star list reads back as ten zeros. Key_Clear_DataChristmas is set to
        // 1 to mark that the clearing has been done.
        Assert.Equal(new int[10], DB.GetIntArray("Key_Stage_StarsChristmas", 0, 10));
        Assert.Equal(1, DB.GetInt("Key_Clear_DataChristmas"));
    }

    [Fact]
    public void G2_HalloweenRewardPlaysTheClaimAndGrantsTheReward()
    {
        // With stage 5 finished, entering the Halloween map pops the claim for that stage's
        // reward.
        Map(20, () =>
        {
            OpenedDaysAgo("Halloween", 1);
            DB.SetInt("Key_FinishStageIdHalloween", 5);
        });
        Harness.Run("click MainBtn;click FestivalBtn");
        // Item1 shows the coin amount without an "x" here, unlike the preview list.
        Assert.Equal("gift_1", Sprite("UIHalloweenReward/SpriteCar"));
        Assert.Equal("200", Label("UIHalloweenReward/Item1/Label"));
        Assert.Equal("Item_InfiniteHeart_3", Sprite("UIHalloweenReward/ItemEffect2"));
        Assert.Equal("60min", Label("UIHalloweenReward/Item2/Label"));

        // Item2 stays hidden until the claim animation has run about 5 seconds. The claim then
        // pays 200 coins and marks stage 5, and the window closes itself within 3 seconds.
        Assert.False(Part<Transform>("UIHalloweenReward/Item2").gameObject.activeSelf);
        Harness.Run("wait 5");
        Assert.True(Part<Transform>("UIHalloweenReward/Item2").gameObject.activeSelf);
        Harness.Run("click UIHalloweenReward/ButtonGetReward");
        Assert.Equal(200, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("Key_Had_RewardHalloween5"));
        Harness.Run("wait 3");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIHalloweenReward>());
    }

    [Fact]
    public void HalloweenRewardListPreviewsTheFirstRewardWithoutClaim()
    {
        // With only stage 3 finished, nothing is due. The reward list opens as a preview of the
        // first reward ("x200"), with no claim button and no third item, and it grants nothing.
        Map(20, () =>
        {
            OpenedDaysAgo("Halloween", 1);
            DB.SetInt("Key_FinishStageIdHalloween", 3);
        });
        Harness.Run("click MainBtn;click FestivalBtn;click UIHalloweenMap/ButtonRewardList");
        Assert.Equal("x200", Label("UIHalloweenReward/Item1/Label"));
        Assert.False(Part<Transform>("UIHalloweenReward/ButtonGetReward").gameObject.activeSelf);
        Assert.False(Part<Transform>("UIHalloweenReward/Item3").gameObject.activeSelf);
        Assert.False(FestivalManager.Instance.isSeeReward);
        Assert.Equal(0, LocalUser.Current.Coins);
    }

    static void SetChase(ChasingManager.ChasingState state, int keyStage, double keyHoursAgo)
    {
        // The chase state is saved as its integer value. The key time is set the given hours
        // before now.
        DB.SetInt(ChasingManager.Key_State, (int)state);
        DB.SetInt(ChasingManager.Key_Key_Stage, keyStage);
        DB.SetLong(ChasingManager.Key_Key_Time, DateTime.Now.AddHours(-keyHoursAgo).Ticks);
    }

    [Fact]
    public void G4_ChasingRewardClaimThenVideoAddsCoinsAndCloses()
    {
        // At stage 31, past the key stage 30, two hours after the key was set, loading the map
        // pops the key reward: 50 coins and 30 minutes.
        Map(31, () => SetChase(ChasingManager.ChasingState.GetKey, 30, 2));
        // The map pops the reward of the key got.
        Assert.Equal("x50", Label("UIChasingReward/Item1/Label"));
        Assert.Equal("+30min", Label("UIChasingReward/Item2/Label"));
        Assert.False(Part<Transform>("UIChasingReward/Item3").gameObject.activeSelf);

        // Claiming pays the 50 coins and ends the chase (Finish), then offers the double button
        // beside Close. The video adds 10 more (60) and closes the window.
        Harness.Run("click UIChasingReward/ButtonClaim;wait 3");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(ChasingManager.ChasingState.Finish, ChasingManager.Instance.State);
        Assert.True(Part<Transform>("UIChasingReward/ButtonClose").gameObject.activeSelf);

        Harness.Run("click UIChasingReward/ButtonClaimDouble;wait 1");
        Assert.Equal(60, LocalUser.Current.Coins);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIChasingReward>());
    }

    [Fact]
    public void G4_ChasingRewardShownAgainIsClaimed()
    {
        Map(31, () => SetChase(ChasingManager.ChasingState.GetKey, 30, 2));
        // Claimed while the video is offered, then closed without it.
        Harness.Run("click UIChasingReward/ButtonClaim;wait 3;click UIChasingReward/ButtonClose");
        // The next key got: the map pops the reward again.
        ChasingManager.Instance.State = ChasingManager.ChasingState.GetKey;
        MapController.Instance.Show();
        Harness.Run("wait 0.1;click UIChasingReward/ButtonClaim;wait 3");
        Assert.Equal(100, LocalUser.Current.Coins);
    }

    [Fact]
    public void G5_ChasingTipShowsStagesLeftAndTheKeyCountdown()
    {
        // The key stage is 30 and the player is at 27, so 30 - 27 = 3 levels are left. The key was
        // set 1 hour ago, so the countdown reads 22 or 23 hours in h:mm:ss (a 24-hour key window).
        Map(27, () => SetChase(ChasingManager.ChasingState.GetBox, 30, 1));
        Harness.Run("click Map/Stage27");
        Assert.Equal("3", Label("UIChasingTip/LabelStageCount"));
        Assert.Equal("levels left", Label("UIChasingTip/LabelDes"));
        Assert.Matches("^2[23]:[0-5][0-9]:[0-5][0-9]$", Label("UIChasingTip/LabelCountDown"));
    }

    [Theory]
    [InlineData(31, 2, ChasingManager.ChasingState.GetKey)]  // key stage passed in time
    [InlineData(28, 25, ChasingManager.ChasingState.Fail)]   // key countdown ran out
    public void KeyChaseEndsByStageOrCountdown(int stage, double keyHoursAgo, ChasingManager.ChasingState expected)
    {
        // From GetBox, reaching stage 31 past key stage 30 within 2 hours turns the state to
        // GetKey. At stage 28 after 25 hours it turns to Fail. Either way the new state is saved.
        Map(stage, () => SetChase(ChasingManager.ChasingState.GetBox, 30, keyHoursAgo));
        Assert.Equal(expected, ChasingManager.Instance.State);
        Assert.Equal((int)expected, DB.GetInt(ChasingManager.Key_State));
    }

    [Fact]
    public void ChaseStartsAtTheOpenLevelAndPassingTheBoxSetsTheKey()
    {
        // Stage 10 is where the chase opens. It starts the chase and flags the box animation.
        Map(10);
        Assert.Equal(ChasingManager.ChasingState.StartChasing, ChasingManager.Instance.State);
        Assert.True(ChasingManager.Instance.showBoxCreate);
        // Just setting the available count to 11 moves the chase on to GetBox. It places the key
        // at stage 16 and flags the key animation, with no other call.
        LocalUser.Current.StageAvailableCount = 11;
        Assert.Equal(ChasingManager.ChasingState.GetBox, ChasingManager.Instance.State);
        Assert.Equal(16, ChasingManager.Instance.GetKeyStageId());
        Assert.True(ChasingManager.Instance.showKeyCreate);
    }

    [Fact]
    public void G3_ChasingInfoGoesToTheNextStageAndCloseShowsTheNewKey()
    {
        Map(42, () => SetChase(ChasingManager.ChasingState.GetBox, 45, 1));
        // The map index is set to 0 first, so the jump to index 2 below shows that the button
        // moved the map. Index 2 matches the two blockers unlocked at stage 42.
        MapController.Instance.CurrentMapIndex = 0;
        UIChasingInfo info = UIWindowManager.Singleton.GetUIWindow<UIChasingInfo>();
        Harness.Run("click MainBtn;click ChasingBtn");
        Assert.True(Part<Transform>("UIChasingInfo/IconChasing").gameObject.activeSelf);
        Assert.False(Part<Transform>("UIChasingInfo/IconNormal").gameObject.activeSelf);
        Harness.Run("click UIChasingInfo/ButtonChasing");
        Assert.Equal(42, GlobalVars.CurStageNum);
        Assert.Equal(2, MapController.Instance.CurrentMapIndex);

        // The key-created flag is set by hand. Closing the info window must clear it and show the
        // key stage 45 on the map.
        ChasingManager.Instance.showKeyCreate = true;
        Harness.Run("click UIStageInfo/CloseBtn;click MainBtn;click ChasingBtn;click UIChasingInfo/ButtonClose;wait 1");
        Assert.False(info.Visible);
        Assert.False(ChasingManager.Instance.showKeyCreate);
        Assert.Equal("45", Label("Map/ChasingKey"));
    }

    [Fact]
    public void G1_ChristmasRewardsShowInTheirWindowAndClosingTheMapBringsBackTheBar()
    {
        // This runs the whole program from login on a new save. Halloween was opened 100 days ago,
        // past its period, so only Christmas shows.
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 25);
            OpenedDaysAgo("Christmas", 1);
            OpenedDaysAgo("Halloween", 100);
            DB.SetInt("Key_FinishStageIdChristmas", 5);
            DB.SetString("Key_Stage_StarsChristmas", "3,3,3,3,0");
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click FestivalBtn;wait 1;show;"
            + "click UIChristmasReward/ButtonOK;click UIChristmasMap/ButtonBox;wait 1;show;back;back;wait 1;show");
        // Each "show" dumps the open windows. Splitting on the reward window's header puts the
        // first dump (stage-5 reward, Item2 +30min) at index 1 and the star-box reward (Item1 x50)
        // at index 2.
        string[] shows = output.Split("[UIChristmasReward]");
        Assert.Contains("Item2/Label = +30min", shows[1]);
        Assert.Contains("Item1/Label = x50", shows[2]);
        Assert.Equal(1, (int)StartTests.Prefs(data)["Key_Had_RewardChristmas12"]);
        // The last HUD dump, taken after leaving the map with two backs, must show the 150 coins
        // and the star count back at 0.
        string bar = output.Substring(output.LastIndexOf("[UIHud]"));
        Assert.Contains("Coins = 150", bar);
        Assert.Contains("Stars = 0", bar);
    }

    [Fact]
    public void G2_LateHalloweenRewardIsGrantedOnce()
    {
        // Stage 6 is finished but the stage-5 reward was never claimed. It is offered late and
        // paid exactly once.
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 20);
            OpenedDaysAgo("Halloween", 1);
            DB.SetInt("Key_FinishStageIdHalloween", 6);
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click FestivalBtn;wait 5;click UIHalloweenReward/ButtonGetReward;wait 3;"
            + "click UIHalloweenMap/ButtonClose;wait 1;click MainBtn;click FestivalBtn;wait 3;show");
        // After closing and reopening the map, the last dump shows only the 200 coins from the one
        // claim and no reward window.
        string last = output.Substring(output.LastIndexOf("[UIHud]"));
        Assert.Contains("Coins = 200", last);
        Assert.DoesNotContain("[UIHalloweenReward]", last);
        Assert.Equal(1, (int)StartTests.Prefs(data)["Key_Had_RewardHalloween5"]);
    }

    [Fact]
    public void G4_ChaseRewardAtMapShowKeepsItsTopBar()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 31);
            SetChase(ChasingManager.ChasingState.GetKey, 30, 2);
        });
        // A chase key got before login pops its reward when the map first shows. The top bar
        // beside it shows Festival = 0 and no star count.
        string bar = StartTests.Play(data, "wait 1;click UILogin/StartBtn;wait 1;show");
        bar = bar.Substring(bar.LastIndexOf("[UIHud]"));
        Assert.Contains("[UIChasingReward]", bar);
        Assert.Contains("Festival = 0", bar);
        Assert.DoesNotContain("Stars =", bar);
    }

    // A win of 550 on the second stage.
    const string WinStage2 = "drag Cell_1_2 Cell_2_2;wait 2;drag Cell_3_5 Cell_4_5;wait 2;drag Cell_1_0 Cell_2_0;wait 2;drag Cell_2_2 Cell_3_2;wait 2;"
        + "drag Cell_3_2 Cell_3_3;wait 2;drag Cell_6_0 Cell_6_1;wait 2;drag Cell_3_2 Cell_3_3;wait 2;drag Cell_0_4 Cell_1_4;wait 2;";

    [Fact]
    public void G1_AFestivalWinKeepsTheBetterOfItsStarsAndTheSaved()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 20);
            OpenedDaysAgo("Christmas", 2);
            DB.SetString("Key_Stage_StarsChristmas", "0,3");
        });
        string play = "click UIChristmasMap/ButtonPlay;click UIStageInfo/PlayBtn;wait 2;";
        // Stage 1 is won, then stage 2 with the scripted moves, and each win returns to the map
        // through Next.
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click Extend/FestivalBtn;" + play + StartTests.WinStage1
            + "wait 3;click UIGameEnd/NextBtn;wait 1;" + play + WinStage2 + "wait 3;show;click UIGameEnd/NextBtn;wait 1;show");
        Assert.Contains("Score = 550", output);
        // Stage 1 is newly won with 2 stars, and stage 2 keeps its saved 3 over this win. The map
        // label shows 2 + 3 = 5, and the saved list begins "2,3,0".
        Assert.Contains("LabelStars = 5", output);
        Assert.StartsWith("2,3,0", (string)StartTests.Prefs(data)["Key_Stage_StarsChristmas"]);
    }

    [Fact]
    public void G1_AChristmasLevelLostPastThePiggyCostsOneRetry()
    {
        // Three retries are saved at stage 20 with festival stage 2 finished. The scripted moves
        // lose the level, and closing the confirm shows the piggy effect before the retry window.
        string data = BoardTests.Saved(20, () =>
        {
            OpenedDaysAgo("Christmas", 2);
            DB.SetInt("Key_FinishStageIdChristmas", 2);
            DB.SetInt(ChristmasActivity.Key_Energy_Count, 3);
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click FestivalBtn;click UIChristmasMap/ButtonPlay;click UIStageInfo/PlayBtn;wait 2;"
            + BoardTests.Moves("5262 4151 3132 0001 0203 3132 0111 1011 0001 2021 2122 2021 1011 2021 1121")
            + "click UIGameEndConfirm/ButtonClose;wait 3;show;click UIPiggyEffect/OkBtn;wait 1;show");
        Assert.Contains("[UIPiggyEffect]", output);
        Assert.Contains("[UIRetry]", output);
        // The loss costs exactly one retry, 3 down to 2.
        Assert.Equal(2, (int)StartTests.Prefs(data)[ChristmasActivity.Key_Energy_Count]);
    }
}
