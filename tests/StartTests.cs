/*
 * End-to-end tests that start the whole program on a fresh data folder, feed it a command script
 * and check what it printed and what it saved in prefs.json. Save writes saved values before a
 * start the same way the game does, with the chosen fields encoded, and Play then runs the program
 * on that folder. Tests that need earlier state call NewData, then Save or an earlier Play, then
 * Play, in that order. Server data is seeded through a kii-seed.json file in the same folder.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The whole program, started as play/ starts it, on a data folder of its own and driven by the
// start's commands (Harness starts it in this process).
public class StartTests
{
    internal static string NewData()
    {
        // Each call makes a new folder under the temp path, named by a 32-digit GUID without
        // dashes, so runs never share saved state.
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "match3-start", Guid.NewGuid().ToString("N"))).FullName;
    }

    // A run of play/ on the data folder (on the network named, as MATCH3_NETWORK names it): the
    // commands, then the device's quit; what it printed.
    internal static string Play(string data, string commands, string network = null)
    {
        // Captures everything printed during the run. The commands are separated by semicolons,
        // and turning each semicolon into a newline gives Host.Run one command per line.
        return Harness.Capture(output =>
        {
            Harness.Start(data, network);
            Host.Run(new StringReader(commands.Replace(";", "\n")), output);
        });
    }

    internal static JObject Prefs(string data)
    {
        // Reads the prefs file the run saved, so tests can check stored values after the program
        // quits.
        return JObject.Parse(File.ReadAllText(Path.Combine(data, "prefs.json")));
    }

    // Saved values written as the game writes them (encoded fields too), before a start.
    internal static void Save(string data, Action write)
    {
        // Points the engine at the folder and resets it before writing. The three listed fields
        // are stored encoded, as the game stores them, and the list is emptied after saving so
        // later writes in the process are not encoded.
        Engine.DataFolder = data;
        Engine.Reset();
        DB.InitEncryptionField(new[] { "StageAvailableCount", "FinishedStageCount", "Coins" });
        write();
        DB.Save();
        DB.InitEncryptionField(new string[0]);
    }

    [Fact]
    public void A1_StartLeadsToMapAndTopBar()
    {
        // A fresh folder starts on the map with five hearts and stage 1 as the newest.
        string output = Play(NewData(), "wait 2;show");
        Assert.Contains("[UIHud]", output);
        Assert.Contains("Hearts = 5", output);
        Assert.Contains("Stage1 = 1", output);
    }

    [Fact]
    public void A2_NewClientVersionKeepsProgressAndDropsDownloadedConfig()
    {
        // The first run creates the prefs, with UsePush 1. The saved client version 29 is then
        // moved to LastClientVersion and replaced by 30. The downloaded config is dropped, the
        // token moves to its new key, and stage progress stays at 3.
        string data = NewData();
        Play(data, "wait 1");
        Assert.Equal(1, (int)Prefs(data)["UsePush"]);
        Save(data, () =>
        {
            DB.SetInt("ClientVersion", 29);
            DB.SetString("DownloadedConfigContent", "x = 1");
            DB.SetInt("StageAvailableCount", 3);
            DB.SetString("kiitoken", "short");
        });
        string output = Play(data, "wait 1;click UILogin/StartBtn;show");
        JObject prefs = Prefs(data);
        Assert.Equal(29, (int)prefs["LastClientVersion"]);
        Assert.Equal(30, (int)prefs["ClientVersion"]);
        Assert.Null(prefs["DownloadedConfigContent"]);
        Assert.Equal("short", (string)prefs["savedtoken"]);
        Assert.Null(prefs["kiitoken"]);
        Assert.Contains("Stage3 = 3", output);
    }

    [Fact]
    public void A3_ThirdDayInARowIsReported()
    {
        // A last login on the previous day of the year, with a run of two days, makes this start
        // the third in a row. The open count rises from 4 to 5 and the daily login count reads 0.
        string data = NewData();
        Save(data, () =>
        {
            DB.SetInt("LastLoginDay", DateTime.Now.DayOfYear - 1);
            DB.SetInt("ContinuousLoginCount", 2);
            DB.SetInt("OpenGameCount", 4);
        });
        string output = Play(data, "wait 1");
        Assert.Contains("FB event: Login3days", output);
        Assert.Equal(5, (int)Prefs(data)["OpenGameCount"]);
        Assert.Equal(0, (int)Prefs(data)["LoginCountToday"]);
    }

    [Fact]
    public void A4_PauseAndQuitWithNoHeartsSaveStatistics()
    {
        // With no hearts and 500 coins, pausing saves statistics that record one time coins were
        // not used for a heart.
        string data = NewData();
        Save(data, () =>
        {
            DB.SetInt("HeartCount", 0);
            DB.SetInt("Coins", 500);
        });
        string output = Play(data, "wait 1;pause;resume");
        Assert.Contains("App Paused = True", output);
        Assert.Contains("\"DontUseGoldWhenNoHeart\":1", (string)Prefs(data)["GameStatistics"]);
    }

    [Fact]
    public void A6_BackOnTheMapOffersToQuit()
    {
        // The quit confirmation appears in the first dump only. Searching from one character after
        // its first match shows it is gone after Cancel.
        string output = Play(NewData(), "wait 1;back;show;click UIQuitConfirm/CancelBtn;show");
        int confirm = output.IndexOf("[UIQuitConfirm]");
        Assert.True(confirm > 0);
        Assert.DoesNotContain("[UIQuitConfirm]", output.Substring(confirm + 1));
    }

    [Fact]
    public void A5_PopUpOnTheMapSetsTopBarAndBlurUntilClosed()
    {
        // Every dump ends with the map, so splitting on it separates the two dumps. While the
        // settings are open, the blur mask shows and the coin bar hides, and after back the
        // reverse is true.
        string output = Play(NewData(), "wait 1;click MainBtn;click SettingBtn;show;back;show");
        // Each show ends with the map.
        string[] shows = output.Split("[Map]");
        Assert.Contains("[UISetting]", shows[0]);
        Assert.Contains("[ColorMaskSprite]", shows[0]);
        Assert.DoesNotContain("Coins =", shows[0]);
        Assert.DoesNotContain("[ColorMaskSprite]", shows[1]);
        Assert.Contains("Coins = 0", shows[1]);
    }

    [Fact]
    public void A5_WindowTutorialRunsOnceAndHoldsTheBackKey()
    {
        string data = NewData();
        // The store tutorial holds the back key, so the store and the tip stay open. Next closes
        // the tip, and the finished tutorial is saved.
        string output = Play(data, "wait 1;click MainBtn;click StoreBtn;back;show;click UIFTUENew/NextBtn;show");
        string[] shows = output.Split("[Map]");
        Assert.Contains("Text = Buy coins here", shows[0]);
        Assert.Contains("[UIStore]", shows[0]);
        Assert.DoesNotContain("[UIFTUENew]", shows[1]);
        Assert.Contains("FtueStore", (string)Prefs(data)["FtueFinished"]);
    }

    [Fact]
    public void A7_ChallengeListLoadsTheRankingFromTheServer()
    {
        string data = NewData();
        // Seeds one ranked entry on the server, which the challenge list shows as its first rank
        // line.
        File.WriteAllText(Path.Combine(data, "kii-seed.json"), "{\"Buckets\":{\"ChallengeRank\":[{\"Id\":\"a\",\"Fields\":{\"user\":\"bob\",\"score\":120}}]}}");
        string output = Play(data, "wait 1;click MainBtn;click ChallengeBtn;wait 1;show");
        Assert.Contains("[UIChallengeList]", output);
        Assert.Contains("List/Rank1 = 1. bob 120", output);
    }

    [Fact]
    public void A7_WithoutNetworkTheChallengeListWaitsOnTheConnectingWindowUntilTheLoginFails()
    {
        // With the network set to NotReachable, the connecting window shows first. After 11
        // seconds the login has failed, and neither the connecting window nor the challenge list
        // remains.
        string[] shown = Play(NewData(), "wait 1;click MainBtn;click ChallengeBtn;show;wait 11;show", "NotReachable").Split("[Map]");
        Assert.Contains("[UIConnectWaitting]", shown[0]);
        Assert.DoesNotContain("[UIConnectWaitting]", shown[1]);
        Assert.DoesNotContain("[UIChallengeList]", shown[1]);
    }

    [Fact]
    public void A7_OlderClientThanTheServersIsAskedToUpdate()
    {
        string data = NewData();
        // A server version of 31 is above this client's 30, so opening the challenge asks for an
        // update, and confirming opens the given store address instead of the list.
        File.WriteAllText(Path.Combine(data, "kii-seed.json"), "{\"Buckets\":{\"ClientVersion\":[{\"Id\":\"v\",\"Fields\":{\"Version\":31,\"Url\":\"https://store.example/match3\"}}]}}");
        string output = Play(data, "wait 1;click MainBtn;click ChallengeBtn;click UIMessageBox/ConfirmBtn;show");
        Assert.Contains("OpenURL https://store.example/match3", output);
        Assert.DoesNotContain("[UIChallengeList]", output);
    }

    [Fact]
    public void A8_StoreOpensWithTheCoins()
    {
        // The store opening from the map shows the coin bar without the heart bar.
        string output = Play(NewData(), "wait 1;click MainBtn;click StoreBtn;show");
        Assert.Contains("[UIStore]", output);
        Assert.Contains("Coins = 0", output);
        Assert.DoesNotContain("Hearts =", output);
    }

    [Fact]
    public void A9_FirstItemUseIsReportedOnce()
    {
        // Two uses of the add-heart item report the first use only once, and the use count reaches
        // 2.
        string data = NewData();
        Save(data, () =>
        {
            DB.SetInt("Item_Item_AddOneHeart", 2);
            DB.SetInt("HeartCount", 1);
        });
        string output = Play(data, "wait 1;click MainBtn;click BagBtn;click Item0/ItemBtn;click IntroBoard/UseBtn;click Item0/ItemBtn;click IntroBoard/UseBtn;quit");
        Assert.Single(output.Split('\n'), line => line.StartsWith("GA design: FirstUseItem:1Stage"));
        Assert.Equal(2, (int)Prefs(data)["UsedItemCount"]);
    }

    [Fact]
    public void A9_PlayerTypeIsReportedFromPlayTimePerDay()
    {
        // The reported coin-use rate of 0.8 equals 20 / (20 + 5) from the saved statistics. The
        // start date 2.5 days back and 10800 seconds of play time decide the player-type reports.
        string data = NewData();
        Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 25);
            DB.SetString("StartDate", Convert.ToString(DateTime.Now.AddDays(-2.5)));
            DB.SetFloat("PlayTime", 2 * 90 * 60);
            DB.SetString("GameStatistics", "{\"NoHeartWithCoinsCount\":20,\"DontUseGoldWhenNoHeart\":5}");
        });
        string output = Play(data, "wait 1");
        Assert.Contains("GA design: UserLogin:UseCoinsRateWhenNoHeart:0.8", output);
        Assert.Contains("GA design: UserLogin:80Mins User", output);
        Assert.Contains("GA design: Challenge:NoChallengeYesterday:80Mins User", output);
    }

    [Fact]
    public void H1_ThaiLabelsAreRestyled()
    {
        // The Thai language and the two localize components restyle the label after one engine
        // step, setting its size, line spacing and height.
        Harness.Map();
        GameEnviroment.Instance.CurLanguage = Language.Thailand;
        GameObject obj = Host.NewChild(GameObject.Find("UIHud"), "Title");
        UILabel label = obj.AddComponent<UILabel>();
        obj.AddComponent<LabelFont3Localize>();
        obj.AddComponent<LabelFont5Localize>();
        Engine.Step();
        Assert.Equal(42, label.fontSize);
        Assert.Equal(12, label.spacingY);
        Assert.Equal(-8f, obj.transform.localPosition.y);
    }

    [Fact]
    public void H2_AnObjectTakesItsSkinsPlace()
    {
        // Offsets at index 2 are set after the first step. Toggling the object off and on
        // reapplies them, so it lands at (50, -20, 0) for this skin.
        Harness.Map();
        GameEnviroment.Instance.CurSkin = SkinName.FishCrush;
        GameObject obj = Host.NewChild(GameObject.Find("UIHud"), "Logo");
        SkinOffset offset = obj.AddComponent<SkinOffset>();
        Engine.Step();
        offset.xOffSet[2] = 50;
        offset.yOffSet[2] = -20;
        obj.SetActive(false);
        obj.SetActive(true);
        Assert.Equal(new Vector3(50, -20, 0), obj.transform.localPosition);
    }

    /// <summary>
    /// Opens stage 1 from the map and waits for the level. The trailing semicolon lets further
    /// commands be appended directly.
    /// </summary>
    const string EnterStage1 = "wait 1;click Map/Stage1;click UIStageInfo/PlayBtn;wait 2;";

    [Fact]
    public void B1_PlayEntersTheLevel()
    {
        string output = Play(NewData(), EnterStage1 + "show");
        Assert.Contains("[UIGameHead]", output);
        Assert.Contains("Steps = 20", output);
        Assert.DoesNotContain("[UIStageInfo]", output);
        Assert.DoesNotContain("[Map]", output);
    }

    // The fourteen moves that win stage 1 (its board and refills are the same on every run).
    internal const string WinStage1 = "drag Cell_3_5 Cell_3_6;wait 2;drag Cell_2_1 Cell_2_2;wait 2;drag Cell_3_5 Cell_4_5;wait 2;drag Cell_1_0 Cell_2_0;wait 2;"
        + "drag Cell_0_2 Cell_1_2;wait 2;drag Cell_3_1 Cell_3_2;wait 2;drag Cell_2_0 Cell_3_0;wait 2;drag Cell_4_0 Cell_5_0;wait 2;drag Cell_5_0 Cell_5_1;wait 2;"
        + "drag Cell_5_1 Cell_6_1;wait 2;drag Cell_6_0 Cell_6_1;wait 2;drag Cell_0_1 Cell_0_2;wait 2;drag Cell_0_4 Cell_1_4;wait 2;drag Cell_2_0 Cell_3_0;wait 2;";

    [Fact]
    public void B2_B3_TheBoardIsBuiltAndAMoveEatsOnlyWhenItMakesARun()
    {
        // Each show prints "Steps " twice, first in the board dump and then in the head label, so
        // entries 1, 3 and 5 are the three board dumps. The first drag makes no run and leaves 20
        // steps with the same board, while the second eats, leaving 19 steps and a changed board.
        string output = Play(NewData(), EnterStage1 + "show;drag Cell_0_0 Cell_1_0;wait 2;show;drag Cell_3_5 Cell_3_6;wait 2;show");
        string[] boards = output.Split("Steps ");
        Assert.StartsWith("20 | Red 15 | Blue 10", boards[1]);
        Assert.StartsWith("20 | Red 15 | Blue 10", boards[3]);
        Assert.StartsWith("19 |", boards[5]);
        Assert.NotEqual(boards[1].Split('[')[0], boards[5].Split('[')[0]);
    }

    [Fact]
    public void B4_MeetingTheGoalsOpensTheGameEndAndNextOpensStage2()
    {
        // After the fourteen winning moves both goals read 0 and the game-end window shows a score
        // of 600. Next returns to a map where stage 2 is open and stage 1 shows two stars.
        string output = Play(NewData(), EnterStage1 + WinStage1 + "wait 3;show;click UIGameEnd/NextBtn;wait 1;show");
        Assert.Contains("Red 0 | Blue 0", output);
        Assert.Contains("[UIGameEnd]", output);
        Assert.Contains("Score = 600", output);
        Assert.Contains("Stage2 = 2", output.Substring(output.LastIndexOf("[UIHud]")));
        Assert.Contains("Stage1 : Star2", output.Substring(output.LastIndexOf("[UIHud]")));
    }

    [Fact]
    public void B5_QuitWithoutAMoveGoesToTheMapAndGivesTheHeartBack()
    {
        string data = NewData();
        // Leaving without a move returns to the map, and the saved hearts are back at 5.
        string output = Play(data, EnterStage1 + "back;wait 1;show");
        Assert.Contains("Stage1 = 1", output.Substring(output.LastIndexOf("[UIHud]")));
        Assert.Equal(5, (int)Prefs(data)["HeartCount"]);
    }

    [Fact]
    public void B6_PopUpPausesTheLevelUntilClosed()
    {
        // The drag made while the store is open is ignored. After back, the same drag counts, so
        // the level shows 19 steps and no store.
        string output = Play(NewData(), EnterStage1 + "click MainBtn;click StoreBtn;show;drag Cell_4_3 Cell_5_3;wait 1;back;drag Cell_4_3 Cell_5_3;wait 2;show");
        string[] shows = output.Split("[UIGameHead]");
        Assert.Contains("[UIStore]", shows[1]);
        Assert.Contains("Steps = 19", shows[2]);
        Assert.DoesNotContain("[UIStore]", shows[2]);
    }

    [Fact]
    public void B7_BackAfterAMoveAsksToQuit()
    {
        string output = Play(NewData(), EnterStage1 + "drag Cell_4_3 Cell_5_3;wait 2;back;show");
        Assert.Contains("[UIQuitGame]", output);
    }

    [Fact]
    public void B8_GivingUpLeadsBackToTheMapWithItsPopUp()
    {
        // Quitting after a move is reported as a self-quit. After the retry window closes, the map
        // shows either of its two possible popups, and the test accepts both.
        string output = Play(NewData(), EnterStage1 + "drag Cell_4_3 Cell_5_3;wait 2;back;click UIQuitGame/QuitBtn;wait 3;click UIRetry/CloseBtn;wait 1;show");
        Assert.Contains("GA design: QuitBySelf:CookyLevel001", output);
        string map = output.Substring(output.LastIndexOf("[UIHud]"));
        Assert.Contains("Stage1 = 1", map);
        Assert.True(map.Contains("[UIDailyRewards]") || map.Contains("[UIActivityDraw]"));
    }

    [Fact]
    public void D10_ChallengeRunPassesTheRankedPlayersAndQuitCommitsTheProgress()
    {
        // The seeded ranking has two entries with scores 3 and 1. Winning stage 1 in a challenge
        // puts the player at rank 2. The test clicks the reward button twice, but the HUD shows
        // the reward only once, at 200 coins. The player's own entry is listed with a 32-hex-digit
        // name and score 1.
        string data = NewData();
        Save(data, () => DB.SetInt("StageAvailableCount", 20));
        File.WriteAllText(Path.Combine(data, "kii-seed.json"), "{\"Buckets\":{\"ChallengeRank\":[{\"Id\":\"a\",\"Fields\":{\"user\":\"amy\",\"score\":3}},{\"Id\":\"b\",\"Fields\":{\"user\":\"bob\",\"score\":1}}]}}");
        string output = Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click ChallengeBtn;wait 1;click UIChallengeList/StartBtn;wait 2;"
            + WinStage1 + "wait 10;show;back;click UIMessageBox/ConfirmBtn;wait 2;click MainBtn;click ChallengeBtn;wait 1;show;"
            + "click UIChallengeReward/GetBtn;click UIChallengeReward/GetBtn;show;click MainBtn;click ChallengeBtn;wait 1;show");
        Assert.Contains("Dog/NoLabel = No.2", output);
        // Rank 2 earns the second reward level: 200 coins and 20 pet points, given once.
        Assert.Contains("[UIChallengeReward]\n  Coins = 200\n  PetPoint = 20", output);
        Assert.Contains("Coins = 200\n  Coins : BoxGold\n  Hearts = 5\n  Stars = 0\n  PetPoint = 20", output);
        Assert.Matches(@"List/Rank\d = \d\. [0-9a-f]{32} 1", output);
    }

    [Fact]
    public void MapBlockerStandsBeforeTheNextAreaAndOpensItsWindow()
    {
        string data = NewData();
        // With 21 stages available and no blocker unlocked, the map shows the blocker at 21
        // instead of stage 21, and clicking it opens its window.
        Save(data, () => DB.SetInt("StageAvailableCount", 21));
        string output = Play(data, "wait 1;click UILogin/StartBtn;click Map/Blocker;show");
        Assert.Contains("Blocker = 21", output);
        Assert.DoesNotContain("Stage21", output);
        Assert.Contains("[UIBlocker]", output);
    }

    // Twenty moves that leave stage 1's goals open, so the play-on offer shows.
    const string LoseStage1 = "drag Cell_5_2 Cell_6_2;wait 2;drag Cell_5_2 Cell_5_3;wait 2;drag Cell_5_3 Cell_6_3;wait 2;"
        + "drag Cell_2_0 Cell_2_1;wait 2;drag Cell_0_0 Cell_0_1;wait 2;drag Cell_5_0 Cell_5_1;wait 2;"
        + "drag Cell_4_1 Cell_5_1;wait 2;drag Cell_0_1 Cell_0_2;wait 2;drag Cell_0_4 Cell_1_4;wait 2;"
        + "drag Cell_0_3 Cell_0_4;wait 2;drag Cell_4_3 Cell_5_3;wait 2;drag Cell_2_0 Cell_2_1;wait 2;"
        + "drag Cell_3_0 Cell_3_1;wait 2;drag Cell_1_3 Cell_2_3;wait 2;drag Cell_0_0 Cell_0_1;wait 2;"
        + "drag Cell_1_1 Cell_1_2;wait 2;drag Cell_0_0 Cell_0_1;wait 2;drag Cell_1_1 Cell_2_1;wait 2;"
        + "drag Cell_1_1 Cell_2_1;wait 2;drag Cell_2_3 Cell_2_4;wait 2;";

    [Fact]
    public void A8_StoreOverThePlayOnOfferRefusesUnpaidBuysAndClosesBackToIt()
    {
        // After losing stage 1, paying opens the store over the offer, and the unpaid pack is
        // refused. Closing the store returns to the offer, and the video play-on resumes the level
        // with 5 steps.
        string output = Play(NewData(), "wait 1;click Map/Stage1;click UIStageInfo/PlayBtn;wait 2;" + LoseStage1
            + "click UIGameEndConfirm/PlayOnWithPayBtn;click UIStore/Pack1/BuyBtn;wait 1;show;click UIStore/CloseBtn;click UIGameEndConfirm/PlayOnWithVideo;wait 1;show");
        // The last board dump starts the part after the video play-on. Everything before it covers
        // the store and the offer.
        int last = output.LastIndexOf("\nSteps ");
        string store = output.Substring(0, last), after = output.Substring(last);
        Assert.Contains("[UIGameEndConfirm]", store);
        Assert.Contains("Pack1/Coins = x 200\n  Pack1/Price = $0.99", store);
        Assert.Contains("Pack6/Price = $4.99", store);
        Assert.Contains("Billing purchase: pay1 not paid", store);
        Assert.StartsWith("\nSteps 5 ", after);
        Assert.DoesNotContain("[UIStore]", after);
        Assert.DoesNotContain("[UIGameEndConfirm]", after);
    }

    [Fact]
    public void A6_BackWhileTheLevelLoadsLeavesTheStageInfo()
    {
        // Back pressed while the level loads does not open the quit confirmation. The first dump
        // still holds the stage info and the loading window, and the later dump shows stage 15.
        string data = NewData();
        Save(data, () => DB.SetInt("StageAvailableCount", 15));
        string output = Play(data, "wait 1;click UILogin/StartBtn;click Map/Stage15;click UIStageInfo/PlayBtn;back;show;wait 2;show");
        string[] shows = output.Split("[Map]");
        Assert.Contains("[UIStageInfo]", shows[0]);
        Assert.Contains("[UILoading]", shows[0]);
        Assert.Contains("Stage = 15", shows[1]);
        Assert.DoesNotContain("[UIQuitConfirm]", output);
    }
}
