/*
 * Each test seeds a kii store as the server inside Map's save (users, reward codes, notices, push
 * rewards and friend links), then drives the settings, friends, notice, achievement and blocker
 * windows through Harness commands and checks the UI text, coins, prefs and store contents. Map
 * fixes DeviceId "me" before any seeding, so the player signs in as that account. SeedUser,
 * SeedCode and EnterCode cover the shared server setup and the settings-window code entry. The
 * last tests run whole starts through StartTests and read back the shown text and saved prefs.
 */
using System;
using System.Linq;
using kii;
using UnityEngine;
using Xunit;

// Jobs F1 and F3-F9 (issue 7): the settings, social login, notice, achievement and blocker
// windows, reached from the map as the player reaches them, over a kii store seeded as the server.
public class SocialTests
{
    // The map of the device's account "me", its save and the server seeded first by save.
    static void Map(Action save = null)
    {
        // DeviceId is written before save runs, so anything the save seeds already sees the device
        // account "me".
        Harness.Map(() =>
        {
            DB.SetString("DeviceId", "me");
            save?.Invoke();
        });
    }

    /// <summary>
    /// Logs in or creates the named user and stores its number id, display name, head address and
    /// stage progress; it relies on Login invoking its callback before it returns, else user would
    /// still be null at the next line.
    /// </summary>
    static KiiUser SeedUser(string name, int numberId, int stage)
    {
        KiiStore store = KiiStore.Open();
        KiiUser user = null;
        store.Login(name, u => user = u);
        user["NumberId"] = numberId;
        user["DisplayName"] = name;
        user["HeadUrl"] = "http://heads/" + name;
        user["StageAvailableCount"] = stage;
        store.SaveUser(user);
        return user;
    }

    /// <summary>
    /// startDays and endDays are day offsets from now: -1 and 1 make a code valid from yesterday to
    /// tomorrow, while -10 and -1 make one that has already ended.
    /// </summary>
    static void SeedCode(string code, RewardCodeGives gives, string value, int startDays, int endDays)
    {
        KiiObject obj = new KiiObject();
        obj["Code"] = code;
        obj["RewardType"] = gives.ToString();
        obj["Value1"] = value;
        obj["StartTime"] = DateTime.Now.AddDays(startDays);
        obj["EndTime"] = DateTime.Now.AddDays(endDays);
        KiiStore.Open().Bucket("RewardCode").Save(obj);
    }

    /// <summary>
    /// Opens the settings, types the code into the code field, submits it and returns the "show"
    /// output, where the result message appears.
    /// </summary>
    static string EnterCode(string code)
    {
        return Harness.Run("click MainBtn;click SettingBtn;type Android/RewordCodeTxt " + code + ";click Android/RewordCodeBtn;show");
    }

    [Fact]
    public void F1_SwitchesAreSavedAndACodeGivesCoinsOnce()
    {
        // GDPR use and the EU flag are set before the settings window opens; the toggle clicks
        // then switch push, music and GDPR to 0 and the help button opens UIHowToPlay.
        Map(() => SeedCode("GOLD500", RewardCodeGives.FreeCoins, "500", -1, 1));
        GlobalVars.UseGDPR = true;
        GDPRManager.isEuropn = true;
        Assert.Contains("UserID = 10001", Harness.Run("click MainBtn;click SettingBtn;show"));
        Harness.Run("click Android/OpenPushBtn;click Android/MusicBtn;click Android/GDPRBtn;click Android/HelpBtn");
        Assert.Equal(0, DB.GetInt("UsePush"));
        Assert.Equal(0, DB.GetInt("Music"));
        Assert.Equal(0, DB.GetInt("UseGDPR"));
        Assert.True(UIWindowManager.Singleton.IsVisible<UIHowToPlay>());
        Harness.Run("click UIHowToPlay/CloseBtn;click Android/CloseBtn");

        int coins = LocalUser.Current.Coins;
        // "gold500" matches the seeded "GOLD500", so codes match regardless of case; the second
        // entry is refused and the coins stay at the first increase of 500.
        Assert.Contains("You got 500 coins!", EnterCode("gold500"));
        Assert.Equal(coins + 500, LocalUser.Current.Coins);
        Harness.Run("click UIMessageBox/OkBtn");
        Assert.Contains("This code has been used.", EnterCode("GOLD500"));
        Assert.Equal(coins + 500, LocalUser.Current.Coins);
    }

    [Fact]
    public void F1_ExpiredCodeIsRefused()
    {
        // A code whose end date has passed reads as one that does not exist, and no coins are
        // paid.
        Map(() => SeedCode("OLD", RewardCodeGives.FreeCoins, "500", -10, -1));
        int coins = LocalUser.Current.Coins;
        Assert.Contains("This code does not exist.", EnterCode("old"));
        Assert.Equal(coins, LocalUser.Current.Coins);
    }

    [Fact]
    public void F1_JumpStageSavesStarsAndScores()
    {
        // A JumpStage value of 10 fills stages 1 to 10 (index 9 is stage 10) with a 99999 score
        // and 3 stars, leaves index 10 at 0, opens stage 11 and stores 10 finished stages on the
        // server user.
        Map(() => SeedCode("JUMP", RewardCodeGives.JumpStage, "10", -1, 1));
        Assert.Contains("Stage 11 is open now!", EnterCode("jump"));
        Assert.Equal(99999, DB.GetIntArray("StageScores", 0, 80)[9]);
        Assert.Equal(3, DB.GetIntArray("StageStars", 0, 80)[9]);
        Assert.Equal(0, DB.GetIntArray("StageScores", 0, 80)[10]);
        Assert.Equal(11, DB.GetInt("StageAvailableCount"));
        Assert.Equal(10, KiiStore.Open().QueryUsers(u => u.Id == DB.GetString("CloudUserId")).Single().Get<int>("FinishedStageCount"));
    }

    [Fact]
    public void F2_RecommendedFriendsAreAskedAndAnIdIsAdded()
    {
        // ann is at stage 3 and bob at stage 40; the heart click asks ann and hides her button,
        // then id 9999 is refused while 10060 (bob) gets a request.
        Map(() =>
        {
            SeedUser("ann", 10050, 3);
            SeedUser("bob", 10060, 40);
        });
        string shown = Harness.Run("click MainBtn;click FriendsBtn;show");
        Assert.Contains("MessageItem/UserName = ann", shown);
        Assert.Contains("MessageItem(Clone)/StageNum = 40", shown);
        Harness.Run("click MessageItem/HeartBtn");
        Assert.False(GameObject.Find("MessageItem").transform.Find("HeartBtn").gameObject.activeSelf);

        Harness.Run("click UIAddFriend/TabBtn2;type NumberIdTxt 9999;click UIAddFriend/AddBtn");
        Assert.Contains("= Please enter a valid player id.", Harness.Run("show"));
        Harness.Run("wait 2.1;type NumberIdTxt 10060;click UIAddFriend/AddBtn");
        Assert.Contains("= Sending the friend request...", Harness.Run("show"));
        Assert.Contains("= Friend request sent!", Harness.Run("wait 2.1;show"));
        string me = DB.GetString("CloudUserId");
        // The GameMessage rows sent by this player are mapped to their receivers' names, which
        // must be ann from the heart and bob from the id.
        Assert.Equal(new[] { "ann", "bob" }, KiiStore.Open().Bucket("GameMessage").Query(m => m.Get<string>("SenderId") == me)
            .Select(m => KiiStore.Open().QueryUsers(u => u.Id == m.Get<string>("ReceiverId")).Single().UserName));
    }

    [Fact]
    public void F2_OneKeyAsksEveryRecommendedPlayer()
    {
        // OneKey sends one message to each of the two recommended players and then closes the
        // window.
        Map(() =>
        {
            SeedUser("ann", 10050, 3);
            SeedUser("bob", 10060, 40);
        });
        Harness.Run("click MainBtn;click RecommendBtn;click UIAddFriendRecommend/OneKeyBtn");
        Assert.Equal(2, KiiStore.Open().Bucket("GameMessage").Query().Count);
        Assert.DoesNotContain("[UIAddFriendRecommend]", Harness.Run("show"));
    }

    [Fact]
    public void F3_LoginUnderAnotherAccountIsConfirmedThenPaid()
    {
        // A stored id from another account makes the login ask for confirmation first with no
        // coins paid; only OK pays 100 coins and replaces the stored id, and a second login pays
        // nothing more.
        Map(() => DB.SetString("SocialUserId", "old-account"));
        int coins = LocalUser.Current.Coins;
        Harness.Run("click MainBtn;click FacebookBtn;click UIFacebookPop/SocialLoginBtn;wait 0.2");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIFacebookSwitchNotice>());
        Assert.Equal(coins, LocalUser.Current.Coins);
        Harness.Run("click UIFacebookSwitchNotice/OKBtn");
        Assert.Equal(coins + 100, LocalUser.Current.Coins);
        Assert.NotEqual("old-account", DB.GetString("SocialUserId"));
        Harness.Run("click UIFacebookPop/SocialLoginBtn;wait 0.2");
        Assert.Equal(coins + 100, LocalUser.Current.Coins);

        // Logging out through the settings must leave the social login manager signed out.
        Harness.Run("click UIFacebookPop/CloseBtn;click MainBtn;click SettingBtn;click Android/SocialLoginBtn;click UISocialLogout/OKBtn");
        Assert.False(SocialLoginManager.Instance.HasLogined());
    }

    [Fact]
    public void F4_ServerNoticesShowInTurnAndStayRead()
    {
        // Two notices are seeded: "Sale" opens a window (UIStore), "News" opens an address; each
        // OK shows the next notice or carries out the current one's action.
        Map(() =>
        {
            KiiBucket notices = KiiStore.Open().Bucket("Notice");
            KiiObject sale = new KiiObject();
            sale["DialogContent"] = "Sale";
            sale["OKType"] = "ui";
            sale["OKContent"] = "UIStore";
            notices.Save(sale);
            KiiObject news = new KiiObject();
            news["DialogContent"] = "News";
            news["OKType"] = "url";
            news["OKContent"] = "http://example.com/news";
            notices.Save(news);
        });
        // As a level's end pops what waits for the map.
        MapPopManager.PopActivite();
        Assert.Contains("= Sale", Harness.Run("show"));
        Assert.Contains("= News", Harness.Run("click UIServerNotice/OKBtn;show"));
        Assert.Equal("UIServerNotice", PaymentManager.GetInstance().CartType);
        Harness.Run("click UIServerNotice/OKBtn");
        Assert.Contains("http://example.com/news", Application.OpenedUrls);

        // Both stay read in the next start.
        Engine.Quit();
        // Quitting and starting again on the same data folder checks that both notices were saved
        // as read.
        Harness.Start(Engine.DataFolder);
        Harness.Run("wait 1");
        Assert.Equal(2, CloudStore.Instance.LocalNotice.Count(n => n.IsRead));
    }

    [Fact]
    public void F5_PushRewardIsShownAndClaimed()
    {
        // The push offers 100 gold and 5 pet points with an AlertDay of 3; the save marks a
        // push-back opening with the last login four days ago, more than those 3.
        GameRewards rewards = new GameRewards();
        rewards.Items.Add(new GameRewards.RewardValue { Type = GameRewardType.Gold, Value = 100 });
        rewards.Items.Add(new GameRewards.RewardValue { Type = GameRewardType.PetPoint, Value = 5 });
        KiiObject push = new KiiObject();
        push["AlertDay"] = 3;
        push["Content"] = "Come back!";
        push["Rewards"] = rewards;
        // Opened from the push-back notice after 4 days away.
        Map(() =>
        {
            KiiStore.Open().Bucket("PushNotice").Save(push);
            DB.SetInt("PushBackFlag", (int)NotificationManager.NotificationType.PushBack);
            DB.SetInt("LastLoginDay", DateTime.Now.DayOfYear - 4);
        });
        // The window is fetched before it pops so the same instance can be checked and reused
        // after it closes.
        UINoticeAlert alert = UIWindowManager.Singleton.GetUIWindow<UINoticeAlert>();
        MapPopManager.PopActivite();
        string shown = Harness.Run("show");
        Assert.Contains("= Come back!", shown);
        Assert.Contains("Item1/Num = 100", shown);
        Assert.Contains("Item1(Clone)/Num = 5", shown);
        int coins = LocalUser.Current.Coins;
        Harness.Run("click UINoticeAlert/MidBtn;wait 2.1");
        Assert.Equal(coins + 100, LocalUser.Current.Coins);
        Assert.Equal(5, LocalUser.Current.PetPoint);
        Assert.False(alert.Visible);
        // The window is reused: a second notice's button grants its rewards too.
        alert.SetPushItem(new NotificationManager.NotificationItem { Content = "Again", AlertDay = 3, Rewards = rewards });
        alert.ShowWindow();
        Harness.Run("click UINoticeAlert/MidBtn;wait 2.1");
        Assert.Equal(coins + 200, LocalUser.Current.Coins);
    }

    [Fact]
    public void F6_ToastsShowOneAfterAnother()
    {
        Map();
        // A plain notice and an achievement toast for five stages are queued together; each shows
        // for about two seconds before the next, then the notice window closes.
        InGameNoticeManager.Instance.AddNotice("Hello");
        LocalUser.Current.FinishedStageCount = 5;
        ArchivementManager.Instance.RefreshArchivement();
        Assert.Contains("NoticeMap/Content = Hello", Harness.Run("show"));
        Assert.Contains("AchivementBoard/Content = Pass 5 stages", Harness.Run("wait 2.1;show"));
        Harness.Run("wait 2.1");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIInGameNotice>());
    }

    [Fact]
    public void F6_MissionCompletedShowsItsToastThenTheNextStarts()
    {
        Map();
        // Ten red blocks complete the first mission, whose toast shows and then moves CurMission
        // on to 1.
        ArchivementManager.Instance.AddEatBlock(TBlockColor.Red, 10);
        string shown = Harness.Run("show");
        Assert.Contains("MissionBoard/MissionTitle = First steps", shown);
        Assert.Contains("MissionBoard/Content = Mission complete!", shown);
        Harness.Run("wait 2.1");
        Assert.Equal(1, DB.GetInt("CurMission"));
    }

    [Fact]
    public void F6_RedPiecesEatenAtChristmasShowTheCollectionAtTheLevelEnd()
    {
        // The Christmas festival was opened two days ago; the step limit is changed after the
        // stage click loads the stage data and before play starts, so one drag ends the level.
        Map(() =>
        {
            DB.SetInt("StageAvailableCount", 20);
            DB.SetString(FestivalActivity.Key_User_Open_Date + "Christmas", Convert.ToString(DateTime.Now.AddDays(-2)));
        });
        Harness.Run("click Map/Stage1");
        GlobalVars.CurStageData.StepLimit = 1;
        Harness.Run("click UIStageInfo/PlayBtn;wait 2;drag Cell_4_3 Cell_5_3;wait 3;click UIGameEndConfirm/ButtonClose");
        Assert.Contains("CollectBoard/LabelCollectCount = 3/10", Harness.Run("wait 0.5;show"));
    }

    [Fact]
    public void F7_AchievementTierIsClaimedOnce()
    {
        // Seven stages and 20 stars make two tiers claimable (badge 2); claiming the five-stage
        // tier pays 100 coins, stores Archivement1 = 1 and brings the badge down to 1 with the
        // 15-star tier next.
        Map();
        LocalUser.Current.FinishedStageCount = 7;
        LocalUser.Current.TotalStar = 20;
        ArchivementManager.Instance.RefreshArchivement();
        string shown = Harness.Run("click MainBtn;click ArchivementBtn;show");
        Assert.Contains("TabBtn1/Badge/Count = 2", shown);
        Assert.Contains("Item/CollectInfo = Pass 5 stages", shown);
        Assert.Contains("Item/TargetCount = [000000][34ab1e]7[-]/5[-]", shown);
        int coins = LocalUser.Current.Coins;
        shown = Harness.Run("click Item/GetRewardBtn;show");
        Assert.Equal(coins + 100, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("Archivement1"));
        Assert.Contains("TabBtn1/Badge/Count = 1", shown);
        Assert.Contains("Item/CollectInfo = Collect 15 stars", shown);
    }

    [Fact]
    public void F8_BlockerOpensAfterTheVideosLeft()
    {
        // Ten stages at three stars make 30 of the 50 stars; the videos needed count down from 2
        // to 1, and the last one unlocks the blocker, moves the blocker index to 1, sets the area
        // tip flag and closes the window.
        Map(() =>
        {
            DB.SetInt("StageAvailableCount", 21);
            DB.SetIntArray("StageStars", new[] { 3, 3, 3, 3, 3, 3, 3, 3, 3, 3 });
            DB.SetInt("BlockerStage_21", 1);
        });
        string shown = Harness.Run("click Map/Blocker;show");
        Assert.Contains("StarCountLabel = 30/50", shown);
        Assert.Contains("WatchTip = Watch 2 times to unlock", shown);
        Assert.Contains("CostGoldLabel = Unlock now for 300 coins", shown);
        Assert.Contains("WatchTip = Watch 1 times to unlock", Harness.Run("click StageBoard/AskBtn;wait 0.1;show"));
        Harness.Run("click StageBoard/AskBtn;wait 0.1");
        Assert.Equal(1, DB.GetInt("UnlockedBlockers"));
        Assert.Equal(1, GlobalVars.CurBlockerIndex);
        Assert.Equal(1, DB.GetInt("NeedPlayArearTip"));
        Assert.False(UIWindowManager.Singleton.IsVisible<UIBlocker>());
    }

    [Fact]
    public void F8_BlockerBoughtWithCoins()
    {
        // The unlock costs 300 of the 350 coins, leaving 50, and raises UnlockedBlockers from 1 to
        // 2.
        Map(() =>
        {
            DB.SetInt("StageAvailableCount", 41);
            DB.SetInt("UnlockedBlockers", 1);
            DB.SetInt("Coins", 350);
        });
        Harness.Run("click Map/Blocker;click StageBoard/BuyBtn");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(2, DB.GetInt("UnlockedBlockers"));
    }

    [Fact]
    public void F9_AreasShowBlockersAndHeadsAndChangeTheMap()
    {
        // ann at stage 45 is linked as a friend through a Friend row owned by "me"; stages 21 and
        // 22 hold 3 and 2 stars, which the second area's first blocker shows as 5/60.
        Map(() =>
        {
            KiiUser friend = SeedUser("ann", 10050, 45);
            KiiObject link = new KiiObject();
            KiiStore.Open().Login("me", me => link["Owner"] = me.Id);
            link["FriendUserId"] = friend.Id;
            KiiStore.Open().Bucket("Friend").Save(link);
            DB.SetInt("StageAvailableCount", 25);
            DB.SetInt("UnlockedBlockers", 1);
            DB.SetIntArray("StageStars", new int[20].Concat(new[] { 3, 2 }).ToArray());
        });
        string shown = Harness.Run("click MainBtn;click AreaBtn;show");
        Assert.Contains("Map2/BlockerItem1/SelectBtn/Level = 5/60", shown);
        Assert.False(GameObject.Find("Map3").transform.Find("BlockerItem1/SelectBtn").GetComponent<UIButton>().isEnabled);
        Assert.Equal("http://heads/ann", GameObject.Find("Map3").GetComponentInChildren<SocialHeadTexture>().HeadUrl);

        // Picking the third area's map sets the map index to 1, and picking the first area's sets
        // it back to 0 and closes the selector.
        Harness.Run("click Map3/Map;wait 0.5");
        Assert.Equal(1, MapController.Instance.CurrentMapIndex);
        Harness.Run("click MainBtn;click AreaBtn;click Map1/Map;wait 0.5");
        Assert.Equal(0, MapController.Instance.CurrentMapIndex);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIBlockerSelector>());
    }

    [Fact]
    public void F9_BlockerStarsCountTheStagesOfTheirOwnArea()
    {
        // Stars sit on stage 21 (3), stage 22 (2) and stage 41 (1); setting the area ends and
        // reloading the blocker data puts both blockers in the area of stages 21 to 60, shown as
        // 5/60 and 1/60.
        Map(() =>
        {
            DB.SetInt("StageAvailableCount", 45);
            DB.SetInt("UnlockedBlockers", 2);
            DB.SetIntArray("StageStars", new int[20].Concat(new[] { 3, 2 }).Concat(new int[18]).Concat(new[] { 1 }).ToArray());
        });
        // Areas of 20, 40 and 20 stages: the blockers at 21 and 41 both stand in the second.
        CapsConfig.MapAreaEndStageArray = new[] { 20, 60, 80 };
        CapsConfig.Instance.LoadBlockerDatas();
        string shown = Harness.Run("click MainBtn;click AreaBtn;show");
        Assert.Contains("Map2/BlockerItem1/SelectBtn/Level = 5/60", shown);
        Assert.Contains("Map2/BlockerItem2/SelectBtn/Level = 1/60", shown);
    }

    [Fact]
    public void F1_SwitchesShowTheirStateAlsoAfterARestart()
    {
        // The switches show on before the clicks and off after; a second start keeps music and
        // sound off while push still shows on.
        string data = StartTests.NewData();
        string first = StartTests.Play(data, "wait 1;click MainBtn;click SettingBtn;show;click Android/MusicBtn;click Android/SoundBtn;show");
        string again = StartTests.Play(data, "wait 1;click MainBtn;click SettingBtn;show");
        Assert.Contains("Android/MusicBtn : switch-on\n  Android/SoundBtn : switch-on", first);
        Assert.Contains("Android/MusicBtn : switch-off\n  Android/SoundBtn : switch-off", first);
        Assert.Contains("Android/OpenPushBtn : switch-on", again);
        Assert.Contains("Android/MusicBtn : switch-off\n  Android/SoundBtn : switch-off", again);
    }

    [Fact]
    public void F3_StartUpLoginUnderAnotherAccountAsksOnTheMap()
    {
        string data = StartTests.NewData();
        // A social login file with a new user id is present at start while the save holds another
        // account, so the switch notice must show before the map and be gone after OK, with the
        // new id stored.
        StartTests.Save(data, () => DB.SetString("SocialUserId", "old-account"));
        System.IO.File.WriteAllText(System.IO.Path.Combine(data, "facebook.json"), "{\"UserId\":\"222333444\"}");
        string output = StartTests.Play(data, "wait 2;show;click UIFacebookSwitchNotice/OKBtn;show");
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("[UIFacebookSwitchNotice]", output.Split("[Map]")[0]);
        Assert.DoesNotContain("[UIFacebookSwitchNotice]", output.Split("[Map]")[1]);
        Assert.Equal("222333444", (string)StartTests.Prefs(data)["SocialUserId"]);
    }

    [Fact]
    public void F7_ClaimWithoutNetworkShowsTheOfflineNotice()
    {
        // The third Play argument runs the start without a network, so the claim shows the offline
        // notice and the row's button still reads Claim.
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 10);
            DB.SetInt("FinishedStageCount", 9);
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click ArchivementBtn;click List/Item/GetRewardBtn;wait 0.2;show", "NotReachable");
        Assert.Contains("NoticeMap/Content = Please connect to the internet.", output);
        Assert.Contains("List/Item/GetRewardBtn = Claim", output);
    }

    [Fact]
    public void F7_ATapClaimsOnlyItsOwnRowsTier()
    {
        // Seven finished stages and 12 bombs eaten make tiers claimable on two tabs; one tap
        // stores only Archivement1, leaves Archivement4 unset and keeps the second tab's badge at
        // 1.
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 8);
            DB.SetInt("FinishedStageCount", 7);
            DB.SetString("EatBlocks", "{\"Bomb\":12}");
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click MainBtn;click ArchivementBtn;wait 1;click Item/GetRewardBtn;wait 1;show");
        Assert.Equal(1, (int)StartTests.Prefs(data)["Archivement1"]);
        Assert.Null(StartTests.Prefs(data)["Archivement4"]);
        Assert.Contains("TabBtn2/Badge/Count = 1", output);
    }
}
