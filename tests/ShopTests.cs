/*
 * Each test builds a save, drives the game through Harness command strings ("click", "type",
 * "drag", "wait", "show"), then checks label text, item counts, coins and saved prefs. Map seeds
 * coins and hearts on the map; the later tests instead run a whole start from a data folder
 * through StartTests or BoardTests and read back the shown text and stored prefs. RunPaid makes
 * the billing answer paid only while its own commands run, so every other purchase click stays
 * unpaid: the tests see the request in billing.Billing.Requests while coins and items stay
 * unchanged. Waits let timed windows, countdowns and reward animations settle before a check.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// Jobs E1-E10: the hearts, shop and gift windows, reached from the map as the player reaches them.
public class ShopTests
{
    // The map of a player with these coins and hearts (and what save adds).
    static void Map(int coins = 0, int hearts = 5, Action save = null)
    {
        // Forcing the invariant culture before the map is built makes formatted prices and times
        // such as "$4.99" and "00:22:30" match the fixed strings below on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The lambda writes the save: Coins and HeartCount go in first and save runs after them,
        // so a test's save can add keys or overwrite either value.
        Harness.Map(() =>
        {
            DB.SetInt("Coins", coins);
            DB.SetInt("HeartCount", hearts);
            save?.Invoke();
        });
    }

    /// <summary>
    /// Reads the UILabel text of the object whose path ends with the given tail, so one short tail
    /// such as "Normal/OKText" picks out a label inside the open window.
    /// </summary>
    static string Label(string path)
    {
        return Engine.FindByPathTail(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Counts through GameUserItemManager rather than the save, so it reflects items added, used or
    /// bought during the test.
    /// </summary>
    static int Count(PurchasedItem item)
    {
        return GameUserItemManager.Instance.GetItemCount(item);
    }

    // The commands, with the billing stand-in answering paid (a test's own call) meanwhile.
    static void RunPaid(string commands)
    {
        // Set before the commands and cleared in finally, so a failing command or assertion inside
        // Harness.Run cannot leave later tests answered as paid.
        billing.Billing.TestPaid = true;
        try
        {
            Harness.Run(commands);
        }
        finally
        {
            billing.Billing.TestPaid = false;
        }
    }

    [Fact]
    public void E1_NoMoreHeartsCountsDownAndUsesHeartItems()
    {
        // Hearts are at zero and HeartTime lies 450 s in the past; the expected countdown 00:22:30
        // is 1350 s, which with those 450 s makes 1800 s for one heart, and the pattern also
        // accepts :29 because the clock runs during the 0.1 s wait.
        Map(1200, 0, () =>
        {
            DB.SetLong("HeartTime", GlobalVars.TimeUtcNow.AddSeconds(-450).Ticks);
            DB.SetInt("Item_Item_AddOneHeart", 2);
        });
        Harness.Run("click Hearts;wait 0.1");
        Assert.Matches("00:22:(30|29)", Label("UINoMoreHearts/CountLabel"));
        Assert.Equal("2", Label("UINoMoreHearts/FreeItem1"));
        Assert.Equal("Use", Label("Heart1Btn/Label"));
        // Heart1Btn spends one of the two AddOneHeart items instead of coins: hearts go 0 to 1 and
        // the item count 2 to 1.
        Harness.Run("click UINoMoreHearts/Heart1Btn");
        Assert.Equal(1, HeartManager.HeartCount);
        Assert.Equal(1, Count(PurchasedItem.Item_AddOneHeart));
        // Heart5Btn goes through a purchase instead: it marks Item_Hearts as the item in use and
        // opens UIGetItem, whose buy takes all 1200 coins down to 0 and adds one Item_Hearts.
        Harness.Run("click UINoMoreHearts/Heart5Btn");
        Assert.Equal(PurchasedItem.Item_Hearts, GlobalVars.UsingItem);
        Assert.IsType<UIGetItem>(LoginState.Instance.GetPopUpWindow());
        Harness.Run("click UIGetItem/BuyBtn");
        Assert.Equal(1, Count(PurchasedItem.Item_Hearts));
        Assert.Equal(0, LocalUser.Current.Coins);
    }

    [Fact]
    public void E1_AStageClickedWithNoHeartOpensTheHeartWindow()
    {
        // With no coins and no hearts, a stage click opens the no-hearts window rather than the
        // stage info.
        Map(0, 0);
        Harness.Run("click Map/Stage1");
        Assert.IsType<UINoMoreHearts>(LoginState.Instance.GetPopUpWindow());
    }

    [Fact]
    public void E1_NoMoreHeartsVideoGivesUnlimitedHeartsOnceADayThenAHeart()
    {
        // The first video of the day makes CanUseHeart true while the count stays 0; a second
        // video after the message is closed grants one single heart instead.
        Map(0, 0);
        Harness.Run("click Hearts;click UINoMoreHearts/WatchVideoBtn;wait 0.1");
        Assert.True(HeartManager.CanUseHeart());
        Assert.Equal("You got unlimited hearts for 1 hour!", Label("UIMessageBox/Message"));
        Harness.Run("click UIMessageBox/OkBtn;click UINoMoreHearts/WatchVideoBtn;wait 0.1");
        Assert.Equal(1, HeartManager.HeartCount);
    }

    [Fact]
    public void E1_AHeartFromTheVideoHidesTheOfferAndShowsPlay()
    {
        // Storing firstViewHeartAd as now counts today's unlimited-hearts video as used, so this
        // video grants one heart; the window then drops its watch button and its play button leads
        // on to UIStageInfo.
        Map(0, 0, () => DB.SetLong("firstViewHeartAd", DateTime.Now.Ticks));
        Harness.Run("click Map/Stage1;click UINoMoreHearts/WatchVideoBtn;wait 0.1;click UIMessageBox/OkBtn");
        Assert.Equal(1, HeartManager.HeartCount);
        Assert.Null(Engine.FindByPathTail("UINoMoreHearts/WatchVideoBtn"));
        Harness.Run("click UINoMoreHearts/PlayGameBtn");
        Assert.IsType<UIStageInfo>(LoginState.Instance.GetPopUpWindow());
    }

    [Fact]
    public void E2_PaidGiftBagShowsItsPricesAndABuyEndsUnpaid()
    {
        Map(100);
        // As leaving a normal level pops it (GameStateDefaultImpl.QuitGame).
        MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);
        // The three seconds let the gift window open and fill in its title, prices and reward
        // timers before the labels are read.
        Harness.Run("wait 3");
        Assert.Equal("Starter", Label("Normal/TitleTxt"));
        Assert.Equal("$4.99", Label("Normal/OKText"));
        Assert.Equal("Was:$9.99", Label("Normal/PriceOld"));
        Assert.Equal("2h", Label("RewardBoard3/RewardItem3/BuffTime"));
        // The confirm sends request "pay2", but with TestPaid off nothing is granted: coins stay
        // at 100 and no PlusStep item arrives.
        Harness.Run("click Normal/ConfirmBtn;wait 0.5");
        Assert.Equal(new[] { "pay2" }, billing.Billing.Requests);
        Assert.Equal(100, LocalUser.Current.Coins);
        Assert.Equal(0, Count(PurchasedItem.ItemPreGame_PlusStep));
        Harness.Run("click Normal/CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGift>());
    }

    [Fact]
    public void E2_AdGiftBagCountsTheViewAndGivesItsRewardAtTheGoal()
    {
        // GiftBagBought2 = 1 counts the paid bag as bought, so the ad page shows at 3 of 4 views;
        // the fourth view reaches the goal and grants 100 coins (100 to 200) and 20 pet points,
        // then resets the count to 0 and starts a cooldown.
        Map(100, 5, () =>
        {
            DB.SetInt("GiftBagBought2", 1);
            DB.SetInt("GiftAdsWatchCount", 3);
        });
        MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);
        Assert.Equal("3/4", Label("Ads/ProgressTxt"));
        Assert.Equal("x20", Label("Ads/Item2/Num"));
        Harness.Run("click Ads/WatchVideoBtn;wait 3");
        Assert.Equal(200, LocalUser.Current.Coins);
        Assert.Equal(20, LocalUser.Current.PetPoint);
        Assert.Equal(0, GiftBagManager.Instance.WatchCount);
        Assert.True(GiftBagManager.Instance.AdsCDTime > TimeSpan.Zero);
        Harness.Run("click Ads/CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGift>());
    }

    [Fact]
    public void E2_AdGiftBagShowsAfterThePaidBagIsBought()
    {
        Map(100);
        MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);
        // Only this paid run buys the bag, so the next pop shows the ad page with a fresh 0/4
        // count.
        RunPaid("wait 3;click Normal/ConfirmBtn;wait 0.5;click Normal/CancelBtn");
        MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);
        Assert.Equal("0/4", Label("Ads/ProgressTxt"));
    }

    [Fact]
    public void E3_TimedGiftBagCountsDownAndABuyEndsUnpaid()
    {
        // The expiry lies 10 minutes ahead; after the short wait the countdown reads 09:59 or
        // 09:58, and the cancel afterwards must leave the HUD's countdown at exactly this expiry.
        DateTime expiry = DateTime.Now.AddMinutes(10);
        Map(0, 5, () => DB.SetLong("TimeBagExpireDate", expiry.Ticks));
        Harness.Run("click MainBtn;click GiftTimeBtn;wait 0.1");
        Assert.Equal("x1500", Label("Body1/TotalGold"));
        Assert.Matches("09:5[89]", Label("Body1/TimeCountDown"));
        // The unpaid request "pay3" grants none of the bag's 1500 coins, so the balance stays at
        // 0.
        Harness.Run("click Body1/PayBtn;wait 0.5");
        Assert.Equal(new[] { "pay3" }, billing.Billing.Requests);
        Assert.Equal(0, LocalUser.Current.Coins);
        Harness.Run("click Body1/CancelBtn");
        Assert.Equal(expiry, ((CookyHudManager)HudManager.Instance).m_giftCountDownTime);
        Harness.Run("click MainBtn;click HeartFullBtn;click UIHeartFull/BackBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIHeartFull>());
    }

    [Fact]
    public void E4_FixedGiftBagIsGivenOnlyWhenTheTestPaysForIt()
    {
        // The first OK is unpaid and changes nothing while the window stays open; only the paid
        // one adds two AddBomb items, pushes the free-heart end more than 23 hours ahead and hides
        // the window.
        Map();
        Harness.Run("click MainBtn;click GiftBagBtn");
        UIGiftBag window = UIWindowManager.Singleton.GetUIWindow<UIGiftBag>();
        Assert.Equal("$10", Label("UIGiftBag/PriceOld"));
        Assert.Equal("$5", Label("UIGiftBag/PriceTxt"));
        Assert.Equal("Item_InfiniteHeart", Engine.FindByPathTail("Item2/ItemImg").GetComponent<UISprite>().spriteName);
        Assert.False(window.GetChildComponent<Transform>("Item3").gameObject.activeSelf);
        Harness.Run("click UIGiftBag/OKBtn;wait 0.5");
        Assert.Equal(0, Count(PurchasedItem.ItemPreGame_AddBomb));
        Assert.True(window.Visible);
        RunPaid("click UIGiftBag/OKBtn;wait 0.5");
        Assert.Equal(2, Count(PurchasedItem.ItemPreGame_AddBomb));
        Assert.True(DB.GetLong(HeartManager.Key_Free_Heart_End) > DateTime.Now.AddHours(23).Ticks);
        Assert.False(window.Visible);
    }

    [Fact]
    public void E5_FreePiggyBreaksAfterAVideoAndAPaidOneStaysUnpaid()
    {
        // An empty price label marks the piggy as free: opening it with a video pays its 300 coins
        // onto 50 (350), adds one heart item and empties the piggy.
        Map(50, 5, () => DB.SetInt("PiggyCoin", 300));
        Harness.Run("click MainBtn;click PiggyBtn");
        Assert.Equal("", Label("UIPiggyBreak/Price"));
        Harness.Run("click UIPiggyBreak/OpenBtn;wait 2.5");
        Assert.Equal(350, LocalUser.Current.Coins);
        Assert.Equal(1, Count(PurchasedItem.Item_AddOneHeart));
        Assert.Equal(0, PiggyManager.Instance.CurrCoin);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIPiggyBreak>());
        // At 700 coins the piggy shows the price $1.99 instead, and the unpaid request "pay4"
        // leaves both the piggy's 700 and the player's 350 coins untouched.
        PiggyManager.Instance.CurrCoin = 700;
        Harness.Run("click MainBtn;click PiggyBtn");
        Assert.Equal("$1.99", Label("UIPiggyBreak/Price"));
        Harness.Run("click UIPiggyBreak/OpenBtn;wait 0.5");
        Assert.Equal(new[] { "pay4" }, billing.Billing.Requests);
        Assert.Equal(700, PiggyManager.Instance.CurrCoin);
        Assert.Equal(350, LocalUser.Current.Coins);
    }

    [Fact]
    public void E7_PetSlotIsBoughtWithCoinsOrTheStoreOpens()
    {
        // The first slot costs 200 of the 250 coins, leaving 50; the second slot's price is above
        // those 50, so its gold button opens the store with CartType "UIChallenge" and the slot
        // count stays 1.
        Map(250);
        Harness.Run("click MainBtn;click ChallengeBtn;wait 1;click UIChallengeList/PetPosition1;click UIBuyPetPosition/BuyPositionGoldBtn");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("PetPositionCount"));
        Assert.False(UIWindowManager.Singleton.IsVisible<UIBuyPetPosition>());
        Harness.Run("click UIChallengeList/PetPosition2;click UIBuyPetPosition/BuyPositionGoldBtn");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("PetPositionCount"));
        Assert.True(UIWindowManager.Singleton.IsVisible<UIStore>());
        Assert.Equal("UIChallenge", PaymentManager.GetInstance().CartType);
    }

    [Fact]
    public void E7_PetSlotCostsHalfItsCoinPriceInPetPoints()
    {
        // With 150 pet points, buying slot 1 by points leaves 50, a price of 100, which is half of
        // the 200-coin price seen above.
        Map();
        PetManager.Singleton.AddPetPoint(150);
        string shown = Harness.Run("click MainBtn;click ChallengeBtn;wait 1;click UIChallengeList/PetPosition1;show");
        Assert.Contains("PositionPetPointNum/Digit0 : Num1", shown);
        Harness.Run("click UIBuyPetPosition/BuyPositionPetPointBtn");
        Assert.Equal(50, LocalUser.Current.PetPoint);
        Assert.Equal(1, DB.GetInt("PetPositionCount"));
    }

    [Fact]
    public void E8_BagListsItemsAndUsingAHeartItemAddsAHeart()
    {
        // Two hearts and three AddOneHeart items: using one from the bag raises hearts 2 to 3 and
        // the bag's count x3 to x2, while the PlusStep item lists first as Item0.
        Map(0, 2, () => DB.SetInt("Item_Item_AddOneHeart", 3));
        GameUserItemManager.Instance.AddItem(PurchasedItem.ItemPreGame_PlusStep, 1, 2);
        Harness.Run("click MainBtn;click BagBtn");
        Assert.Equal("Extra Moves", Label("Item0/ItemName"));
        Assert.Equal("x3", Label("Item1/ItemNum"));
        Harness.Run("click Item1/ItemBtn");
        Assert.Equal("Gives one heart.", Label("IntroBoard/ItemIntro"));
        Harness.Run("click IntroBoard/UseBtn");
        Assert.Equal(3, HeartManager.HeartCount);
        Assert.Equal("x2", Label("Item1/ItemNum"));
        Harness.Run("click Item0/ItemBtn;wait 1.2");
        Assert.StartsWith("Ends in 01:59:", Label("UIBaggage/TimeCount"));
    }

    [Fact]
    public void E10_PayTypeOpensAndCloses()
    {
        // ClosePopUpWindow returns true here because it closed the open pay-type window.
        Map();
        Harness.Run("click MainBtn;click PayTypeBtn");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIPayType>());
        Assert.True(LoginState.Instance.ClosePopUpWindow());
        Assert.False(UIWindowManager.Singleton.IsVisible<UIPayType>());
    }

    [Fact]
    public void E3_GiftGuideBoxGivesHalfOnClaimAndTheOtherHalfForAVideo()
    {
        // The guide box's goal is stage 8, its reward is pending and eight stages are finished;
        // the skin is set before ShowWindow so the window draws its level markers for it.
        Map(0, 5, () =>
        {
            DB.SetInt("GiftGuidStage", 8);
            DB.SetInt("GetGiftGuidReward", 1);
        });
        LocalUser.Current.FinishedStageCount = 8;
        LocalUser.Current.StageStars = new[] { 3, 3, 3, 3, 3, 2, 1, 3 };
        GameEnviroment.Instance.CurSkin = SkinName.JewelMania;
        UIWindowManager.Singleton.GetUIWindow<UIGiftGuide>().ShowWindow();
        Harness.Run("wait 2");
        Assert.Equal("8", Label("Level4/Num"));
        Assert.Equal("MapPointStar2", Engine.FindByPathTail("Level2/Bg").GetComponent<UISprite>().spriteName);
        // Claiming pays half the box, 25 coins, and moves the goal from stage 8 to 12; the video
        // then pays the other 25 (total 50) with 2 PlusStep items and 10 pet points and closes the
        // window.
        Harness.Run("click UIGiftGuide/BackroundBox");
        Assert.Equal("25", Label("ItemPosBoard/Num1"));
        Harness.Run("click UIGiftGuide/BtOK;wait 2");
        Assert.Equal(25, LocalUser.Current.Coins);
        Assert.Equal(12, DB.GetInt("GiftGuidStage"));
        Harness.Run("click UIGiftGuide/BtVideo;wait 2");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(2, Count(PurchasedItem.ItemPreGame_PlusStep));
        Assert.Equal(10, LocalUser.Current.PetPoint);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGiftGuide>());
    }

    [Fact]
    public void E6_AdsGetCoinsGivesTheVideosCoinsThroughTheSummary()
    {
        // The video's 10 coins go through the UINewItem summary and are counted only after its OK
        // and the wait: 100 becomes 110.
        Map(100);
        Harness.Run("click MainBtn;click AdsCoinsBtn");
        Assert.Equal("Watch a video to get 10 coins!", Label("UIAdsGetCoins/MessageLabel"));
        Harness.Run("click UIAdsGetCoins/VideoBtn;wait 0.1");
        Assert.Equal("x10", Label("UINewItem/Item1/ItemNum"));
        Harness.Run("click UINewItem/OKBtn;wait 1.5");
        Assert.Equal(110, LocalUser.Current.Coins);
        Assert.False(UIWindowManager.Singleton.IsVisible<UINewItem>());
    }

    [Fact]
    public void E9_NewItemTakesEachAmountOnceAndGivesTheTotalBackOnOk()
    {
        // ShowItems takes the appended gold out of the coins at once, 10 + 5 = 15 (500 to 485,
        // shown as x15), and the OK gives the total back, leaving 500.
        Map(500);
        UINewItem.AppendItem(PurchasedItem.Item_InfiniteHeart, 1, 3);
        UINewItem.AppendGold(10);
        UINewItem.AppendGold(5);
        UINewItem.ShowItems(null);
        Assert.Equal(485, LocalUser.Current.Coins);
        Assert.Equal("3h", Label("Item1/BuffTime"));
        Assert.Equal("x15", Label("Item2/ItemNum"));
        Harness.Run("click UINewItem/OKBtn;wait 2");
        Assert.Equal(500, LocalUser.Current.Coins);
        Assert.False(UIWindowManager.Singleton.IsVisible<UINewItem>());
    }

    [Fact]
    public void E1_UnlimitedHeartsVideoOpensAStageAtNoHeartsAndPlayTakesNone()
    {
        // NewData makes a fresh data folder, Save writes prefs into it and Play runs a whole start
        // with the commands and returns what each "show" printed.
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("HeartCount", 0);
            DB.SetInt("Coins", 100);
        });
        string output = StartTests.Play(data, "wait 1;click Map/Stage1;click UINoMoreHearts/WatchVideoBtn;wait 1;click UIMessageBox/OkBtn;"
            + "click UINoMoreHearts/CloseBtn;wait 1;click Map/Stage1;show;click UIStageInfo/PlayBtn;wait 2;show");
        // The stage info and the game head show while HeartCount stays 0, so play took no heart;
        // FreeHeartEnd must fall between 59 minutes and one hour from now.
        Assert.Contains("[UIStageInfo]", output);
        Assert.Contains("[UIGameHead]", output);
        Assert.Equal(0, (int)StartTests.Prefs(data)["HeartCount"]);
        Assert.InRange(new DateTime((long)StartTests.Prefs(data)["FreeHeartEnd"]), DateTime.Now.AddMinutes(59), DateTime.Now.AddHours(1));
    }

    [Fact]
    public void E3_TimedBagCountsDownFromItsFirstOfferAndIsGoneAfterIt()
    {
        // On a fresh save the first opening starts a one-day timer, so the countdown begins with
        // 23:59:5 and the stored expiry lies between 23.9 hours and a day ahead.
        string data = StartTests.NewData();
        string output = StartTests.Play(data, "wait 1;click MainBtn;click GiftTimeBtn;show");
        Assert.Contains("Body1/TimeCountDown = 23:59:5", output);
        Assert.InRange(new DateTime((long)StartTests.Prefs(data)["TimeBagExpireDate"]), DateTime.Now.AddHours(23.9), DateTime.Now.AddDays(1));
        // With the expiry set one second in the past, the same clicks no longer open UIGiftTime.
        StartTests.Save(data, () => DB.SetLong("TimeBagExpireDate", DateTime.Now.AddSeconds(-1).Ticks));
        Assert.DoesNotContain("[UIGiftTime]", StartTests.Play(data, "wait 1;click MainBtn;click GiftTimeBtn;show"));
    }

    [Fact]
    public void E3_SecondGiftBoxOfASessionIsOpenedAndClaimed()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 9);
            DB.SetInt("FinishedStageCount", 8);
            DB.SetString("StageStars", "3,3,3,3,2,2,2,2");
            DB.SetInt("GetGiftGuidReward", 1);
            DB.SetInt("GiftGuidProgress", 1);
        });
        // The same claim commands run for the box at both visits to stage 9; LastIndexOf limits
        // the check to the second gift window's output.
        string claim = "click UIGiftGuide/BackroundBox;wait 2;show;click UIGiftGuide/BtOK;wait 3;";
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;wait 1;click Map/Stage9;wait 3;" + claim
            + "click UIStageInfo/CloseBtn;wait 2;click Map/Stage9;wait 4;" + claim);
        Assert.Contains("ItemPosBoard/Num1 = 25", output.Substring(output.LastIndexOf("[UIGiftGuide]")));
        // After the second claim the goal stands at stage 12 and one PlusStep item is saved.
        Assert.Equal(12, (int)StartTests.Prefs(data)["GiftGuidStage"]);
        Assert.Equal(1, (int)StartTests.Prefs(data)["Item_ItemPreGame_PlusStep"]);
    }

    [Fact]
    public void E8_BagShowsTheItemsIntroText()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () => DB.SetInt("Item_ItemPreGame_PlusStep", 2));
        string output = StartTests.Play(data, "wait 1;click MainBtn;click BagBtn;wait 1;click Item0/ItemBtn;wait 1;show");
        Assert.Contains("IntroBoard/ItemIntro = Start a level with five more moves.", output);
    }

    [Fact]
    public void E9_MysteryGiftShowsAnItemAndPetPointsThatOkCredits()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () => DB.SetInt("StageAvailableCount", 2));
        // Stage 2's tutorial ends in a mystery gift of one heart item and 20 pet points; the last
        // HUD output must show the points credited after OK.
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click Map/Stage2;wait 1;show;click UIFTUENew/NextBtn;wait 1;show;click UINewItem/OKBtn;wait 2;show");
        Assert.Contains("Text = A mystery gift for you!", output);
        string gift = output.Substring(output.IndexOf("[UINewItem]"));
        Assert.Contains("Item1 : Item_AddOneHeart", gift);
        Assert.Contains("Item2/ItemNum = x20", gift);
        Assert.Contains("PetPoint = 20", output.Substring(output.LastIndexOf("[UIHud]")));
        Assert.Equal(1, (int)StartTests.Prefs(data)["Item_Item_AddOneHeart"]);
    }

    [Fact]
    public void E1_RetryWithNoHeartOpensTheNoHeartsWindowInTheLevelAndItsCloseGoesToTheMap()
    {
        // One heart is spent by the lost stage 12, so the retry finds none: the no-hearts window
        // opens while the level's game head still shows, and closing it returns to the map.
        string data = BoardTests.Saved(12, () => DB.SetInt("HeartCount", 1));
        string output = StartTests.Play(data, BoardTests.LoseStage12 + BoardTests.LostStage12
            + "click UIPiggyEffect/OkBtn;wait 1;click UIRetry/RetryBtn;wait 1;show;click UINoMoreHearts/CloseBtn;wait 2;show");
        // Splitting on the window marker puts the output of each "show" in its own element after
        // the first, which holds what came before it.
        string[] shown = output.Split("[OverLayWindow]");
        Assert.Contains("[UINoMoreHearts]", shown[1]);
        Assert.Contains("[UIGameHead]", shown[1]);
        Assert.Contains("[Map]", shown[2]);
        Assert.Equal(0, (int)StartTests.Prefs(data)["HeartCount"]);
    }

    [Fact]
    public void E1_TryAgainWithNoHeartOpensTheNoHeartsWindowWhosePlayLeadsToTheStageInfo()
    {
        // Stage 3 is played with one heart and one heart item; the move list loses the level, and
        // TryAgain with no heart left opens the no-hearts window.
        string data = BoardTests.Saved(3, () =>
        {
            DB.SetInt("HeartCount", 1);
            DB.SetInt("Item_Item_AddOneHeart", 1);
            DB.SetString("FtueFinished", ",FtuePlayOn");
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click Map/Stage3;click UIStageInfo/PlayBtn;wait 2;"
            + BoardTests.Moves("5262 4151 3132 0001 0203 3132 0111 1011 0001 2021 2122 2021 1011 2021 1121")
            + "click UIGameEndConfirm/ButtonClose;wait 3;click UIFailedFTUE/TryAgainBtn;wait 1;show;click UINoMoreHearts/Heart1Btn;"
            + "click UINoMoreHearts/PlayGameBtn;wait 1;show;click UIStageInfo/PlayBtn;wait 2;show");
        string[] shown = output.Split("[OverLayWindow]");
        Assert.Contains("[UINoMoreHearts]", shown[1]);
        Assert.Contains("[UIStageInfo]", shown[2]);
        Assert.Contains("Steps = 15", shown[3]);
        Assert.Equal(0, (int)StartTests.Prefs(data)["HeartCount"]);
    }
}
