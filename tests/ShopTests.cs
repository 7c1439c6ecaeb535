using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Jobs E1-E10: the hearts, shop and gift windows, opened as the program opens them.
public class ShopTests
{
    // A fresh world and save with the managers that Match3Application makes.
    static void Start(int coins = 0, int hearts = 5)
    {
        Harness.Start();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        LocalUser.Current = new LocalUser();
        LocalUser.Current.Coins = coins;
        new CapsConfig();
        CapsConfig.Instance.LoadItems();
        new GameUserItemManager();
        new PetManager();
        new PiggyManager();
        new GiftBagManager();
        new CloudLoginManager();
        new CookyHudManager();
        FestivalManager.Instance = null;
        DB.SetInt("HeartCount", hearts);
        HeartManager.ReadHeart();
        billing.Billing.TestPaid = false;
        billing.Billing.Requests.Clear();
    }

    static T Pop<T>() where T : UIWindow, new()
    {
        T window = UIWindowManager.Singleton.GetUIWindow<T>();
        LoginState.Instance.PopUpWindow(window);
        return window;
    }

    static string Label(string path)
    {
        return Engine.FindByPathTail(path).GetComponent<UILabel>().text;
    }

    static int Count(PurchasedItem item)
    {
        return GameUserItemManager.Instance.GetItemCount(item);
    }

    [Fact]
    public void E1_NoMoreHeartsCountsDownAndUsesHeartItems()
    {
        Start(1200, 0);
        DB.SetLong("HeartTime", GlobalVars.TimeUtcNow.AddSeconds(-450).Ticks);
        HeartManager.ReadHeart();
        GameUserItemManager.Instance.AddItem(PurchasedItem.Item_AddOneHeart, 2);
        LoginState.Instance.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
        Harness.Run("wait 0.1");
        Assert.Matches("00:22:(30|29)", Label("UINoMoreHearts/CountLabel"));
        Assert.Equal("2", Label("UINoMoreHearts/FreeItem1"));
        Assert.Equal("Use", Label("Heart1Btn/Label"));
        Harness.Run("click UINoMoreHearts/Heart1Btn");
        Assert.Equal(1, HeartManager.HeartCount);
        Assert.Equal(1, Count(PurchasedItem.Item_AddOneHeart));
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
        Start(0, 0);
        new MapController().ClickStage(1);
        Assert.IsType<UINoMoreHearts>(LoginState.Instance.GetPopUpWindow());
    }

    [Fact]
    public void E1_NoMoreHeartsVideoGivesUnlimitedHeartsOnceADayThenAHeart()
    {
        Start(0, 0);
        LoginState.Instance.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
        Harness.Run("click UINoMoreHearts/WatchVideoBtn\nwait 0.1");
        Assert.True(HeartManager.CanUseHeart());
        Assert.Equal("You got unlimited hearts for 1 hour!", Label("UIMessageBox/Message"));
        Harness.Run("click UIMessageBox/OkBtn\nclick UINoMoreHearts/WatchVideoBtn\nwait 0.1");
        Assert.Equal(1, HeartManager.HeartCount);
    }

    [Fact]
    public void E2_PaidGiftBagShowsItsPricesAndABuyEndsUnpaid()
    {
        Start(100);
        MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);
        Harness.Run("wait 3");
        Assert.Equal("Starter", Label("Normal/TitleTxt"));
        Assert.Equal("$4.99", Label("Normal/OKText"));
        Assert.Equal("Was:$9.99", Label("Normal/PriceOld"));
        Assert.Equal("2h", Label("RewardBoard3/RewardItem3/BuffTime"));
        Harness.Run("click Normal/ConfirmBtn\nwait 0.5");
        Assert.Equal(new[] { "pay2" }, billing.Billing.Requests);
        Assert.Equal(100, LocalUser.Current.Coins);
        Assert.Equal(0, Count(PurchasedItem.ItemPreGame_PlusStep));
        Harness.Run("click Normal/CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGift>());
    }

    [Fact]
    public void E2_AdGiftBagCountsTheViewAndGivesItsRewardAtTheGoal()
    {
        Start(100);
        DB.SetInt("GiftBagBought2", 1);
        DB.SetInt("GiftAdsWatchCount", 3);
        MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);
        Assert.Equal("3/4", Label("Ads/ProgressTxt"));
        Assert.Equal("x20", Label("Ads/Item2/Num"));
        Harness.Run("click Ads/WatchVideoBtn\nwait 3");
        Assert.Equal(200, LocalUser.Current.Coins);
        Assert.Equal(20, LocalUser.Current.PetPoint);
        Assert.Equal(0, GiftBagManager.Instance.WatchCount);
        Assert.True(GiftBagManager.Instance.AdsCDTime > TimeSpan.Zero);
        Harness.Run("click Ads/CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIGift>());
    }

    [Fact]
    public void E3_TimedGiftBagCountsDownAndABuyEndsUnpaid()
    {
        Start();
        UIGiftTime.timeBag = CapsConfig.GiftBags.Find(p => p.Id == 7);
        DateTime expiry = GlobalVars.TimeNow.AddMinutes(10);
        DB.SetLong("TimeBagExpireDate", expiry.Ticks);
        Pop<UIGiftTime>();
        Harness.Run("wait 0.1");
        Assert.Equal("x1500", Label("Body1/TotalGold"));
        Assert.Matches("09:5[89]", Label("Body1/TimeCountDown"));
        Harness.Run("click Body1/PayBtn\nwait 0.5");
        Assert.Equal(new[] { "pay3" }, billing.Billing.Requests);
        Assert.Equal(0, LocalUser.Current.Coins);
        Harness.Run("click Body1/CancelBtn");
        Assert.Equal(expiry, ((CookyHudManager)HudManager.Instance).m_giftCountDownTime);
        Pop<UIHeartFull>();
        Harness.Run("click UIHeartFull/BackBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIHeartFull>());
    }

    [Fact]
    public void E4_FixedGiftBagIsGivenOnlyWhenTheTestPaysForIt()
    {
        Start();
        UIGiftBag window = Pop<UIGiftBag>();
        Assert.Equal("$10", Label("UIGiftBag/PriceOld"));
        Assert.Equal("$5", Label("UIGiftBag/PriceTxt"));
        Assert.Equal("Item_InfiniteHeart", Engine.FindByPathTail("Item2/ItemImg").GetComponent<UISprite>().spriteName);
        Assert.False(window.GetChildComponent<Transform>("Item3").gameObject.activeSelf);
        Harness.Run("click UIGiftBag/OKBtn\nwait 0.5");
        Assert.Equal(0, Count(PurchasedItem.ItemPreGame_AddBomb));
        Assert.True(window.Visible);
        billing.Billing.TestPaid = true;
        try
        {
            Harness.Run("click UIGiftBag/OKBtn\nwait 0.5");
        }
        finally
        {
            billing.Billing.TestPaid = false;
        }
        Assert.Equal(2, Count(PurchasedItem.ItemPreGame_AddBomb));
        Assert.True(DB.GetLong(HeartManager.Key_Free_Heart_End) > DateTime.Now.AddHours(23).Ticks);
        Assert.False(window.Visible);
    }

    [Fact]
    public void E5_FreePiggyBreaksAfterAVideoAndAPaidOneStaysUnpaid()
    {
        Start(50);
        PiggyManager.Instance.CurrCoin = 300;
        Pop<UIPiggyBreak>();
        Assert.Equal("", Label("UIPiggyBreak/Price"));
        Harness.Run("click UIPiggyBreak/OpenBtn\nwait 2.5");
        Assert.Equal(350, LocalUser.Current.Coins);
        Assert.Equal(1, Count(PurchasedItem.Item_AddOneHeart));
        Assert.Equal(0, PiggyManager.Instance.CurrCoin);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIPiggyBreak>());
        PiggyManager.Instance.CurrCoin = 700;
        Pop<UIPiggyBreak>();
        Assert.Equal("$1.99", Label("UIPiggyBreak/Price"));
        Harness.Run("click UIPiggyBreak/OpenBtn\nwait 0.5");
        Assert.Equal(new[] { "pay4" }, billing.Billing.Requests);
        Assert.Equal(700, PiggyManager.Instance.CurrCoin);
        Assert.Equal(350, LocalUser.Current.Coins);
    }

    [Fact]
    public void E7_PetSlotIsBoughtWithCoinsOrTheStoreOpens()
    {
        Start(250);
        UIBuyPetPosition window = UIWindowManager.Singleton.GetUIWindow<UIBuyPetPosition>();
        window.BuyPosition(1);
        Harness.Run("click UIBuyPetPosition/BuyPositionGoldBtn");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("PetPositionCount"));
        Assert.False(window.Visible);
        window.BuyPosition(1);
        Harness.Run("click UIBuyPetPosition/BuyPositionGoldBtn");
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("PetPositionCount"));
        Assert.True(window.Visible);
    }

    [Fact]
    public void E8_BagListsItemsAndUsingAHeartItemAddsAHeart()
    {
        Start(0, 2);
        GameUserItemManager.Instance.AddItem(PurchasedItem.Item_AddOneHeart, 3);
        GameUserItemManager.Instance.AddItem(PurchasedItem.ItemPreGame_PlusStep, 1, 2);
        Pop<UIBaggage>();
        Assert.Equal("Extra Moves", Label("Item0/ItemName"));
        Assert.Equal("x3", Label("Item1/ItemNum"));
        Harness.Run("click Item1/ItemBtn");
        Assert.Equal("Gives one heart.", Label("IntroBoard/ItemIntro"));
        Harness.Run("click IntroBoard/UseBtn");
        Assert.Equal(3, HeartManager.HeartCount);
        Assert.Equal("x2", Label("Item1/ItemNum"));
        Harness.Run("click Item0/ItemBtn\nwait 1.2");
        Assert.StartsWith("Ends in 01:59:", Label("UIBaggage/TimeCount"));
    }

    [Fact]
    public void E10_PayTypeOpensAndCloses()
    {
        Start();
        UIPayType window = Pop<UIPayType>();
        Assert.True(window.Visible);
        Assert.True(LoginState.Instance.ClosePopUpWindow());
        Assert.False(window.Visible);
    }

    // UINewItem keeps its window in a static, and reaches the state through
    // Match3Application.Singleton, which the test application stands in for.
    static void ResetNewItem()
    {
        typeof(UINewItem).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Match3Application app = (Match3Application)RuntimeHelpers.GetUninitializedObject(typeof(Match3Application));
        app.mCurGameState = BaseApplication.BaseSingleton.mCurGameState;
        typeof(Match3Application).GetProperty("Singleton").SetValue(null, app);
    }

    [Fact]
    public void E3_GiftGuideBoxGivesHalfOnClaimAndTheOtherHalfForAVideo()
    {
        Start();
        DB.SetInt("GiftGuidStage", 8);
        DB.SetInt("GetGiftGuidReward", 1);
        LocalUser.Current.FinishedStageCount = 8;
        LocalUser.Current.StageStars = new[] { 3, 3, 3, 3, 3, 2, 1, 3 };
        GlobalVars.CurAppFlow = TAppFlow.Map;
        GameEnviroment.Instance.CurSkin = SkinName.JewelMania;
        try
        {
            UIWindowManager.Singleton.GetUIWindow<UIGiftGuide>().ShowWindow();
            Harness.Run("wait 2");
            Assert.Equal("8", Label("Level4/Num"));
            Assert.Equal("MapPointStar2", Engine.FindByPathTail("Level2/Bg").GetComponent<UISprite>().spriteName);
            Harness.Run("click UIGiftGuide/BackroundBox");
            Assert.Equal("25", Label("ItemPosBoard/Num1"));
            Harness.Run("click UIGiftGuide/BtOK\nwait 2");
            Assert.Equal(25, LocalUser.Current.Coins);
            Assert.Equal(12, DB.GetInt("GiftGuidStage"));
            Harness.Run("click UIGiftGuide/BtVideo\nwait 2");
            Assert.Equal(50, LocalUser.Current.Coins);
            Assert.Equal(2, Count(PurchasedItem.ItemPreGame_PlusStep));
            Assert.Equal(10, LocalUser.Current.PetPoint);
            Assert.False(UIWindowManager.Singleton.IsVisible<UIGiftGuide>());
        }
        finally
        {
            GameEnviroment.Instance.CurSkin = SkinName.JellyJam;
        }
    }

    [Fact]
    public void E6_AdsGetCoinsGivesTheVideosCoinsThroughTheSummary()
    {
        Start(100);
        ResetNewItem();
        Pop<UIAdsGetCoins>();
        Assert.Equal("Watch a video to get 10 coins!", Label("UIAdsGetCoins/MessageLabel"));
        Harness.Run("click UIAdsGetCoins/VideoBtn\nwait 0.1");
        Assert.Equal("x10", Label("UINewItem/Item1/ItemNum"));
        Harness.Run("click UINewItem/OKBtn\nwait 1.5");
        Assert.Equal(110, LocalUser.Current.Coins);
        Assert.False(UIWindowManager.Singleton.IsVisible<UINewItem>());
    }

    [Fact]
    public void E9_NewItemTakesEachAmountOnceAndGivesTheTotalBackOnOk()
    {
        Start(500);
        ResetNewItem();
        UINewItem.AppendItem(PurchasedItem.Item_InfiniteHeart, 1, 3);
        UINewItem.AppendGold(10);
        UINewItem.AppendGold(5);
        UINewItem.ShowItems(null);
        Assert.Equal(485, LocalUser.Current.Coins);
        Assert.Equal("3h", Label("Item1/BuffTime"));
        Assert.Equal("x15", Label("Item2/ItemNum"));
        Harness.Run("click UINewItem/OKBtn\nwait 2");
        Assert.Equal(500, LocalUser.Current.Coins);
        Assert.False(UIWindowManager.Singleton.IsVisible<UINewItem>());
    }

    [Fact]
    public void E1_UnlimitedHeartsVideoOpensAStageAtNoHeartsAndPlayTakesNone()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("HeartCount", 0);
            DB.SetInt("Coins", 100);
        });
        string output = StartTests.Play(data, "wait 1;click Map/Stage1;click UINoMoreHearts/WatchVideoBtn;wait 1;click UIMessageBox/OkBtn;"
            + "click UINoMoreHearts/CloseBtn;wait 1;click Map/Stage1;show;click UIStageInfo/PlayBtn;wait 2;show");
        Assert.Contains("[UIStageInfo]", output);
        Assert.Contains("[UIGameHead]", output);
        Assert.Equal(0, (int)StartTests.Prefs(data)["HeartCount"]);
        Assert.InRange(new DateTime((long)StartTests.Prefs(data)["FreeHeartEnd"]), DateTime.Now.AddMinutes(59), DateTime.Now.AddHours(1));
    }

    [Fact]
    public void E3_TimedBagCountsDownFromItsFirstOfferAndIsGoneAfterIt()
    {
        string data = StartTests.NewData();
        string output = StartTests.Play(data, "wait 1;click MainBtn;click GiftTimeBtn;show");
        Assert.Contains("Body1/TimeCountDown = 23:59:5", output);
        Assert.InRange(new DateTime((long)StartTests.Prefs(data)["TimeBagExpireDate"]), DateTime.Now.AddHours(23.9), DateTime.Now.AddDays(1));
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
        string claim = "click UIGiftGuide/BackroundBox;wait 2;show;click UIGiftGuide/BtOK;wait 3;";
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;wait 1;click Map/Stage9;wait 3;" + claim
            + "click UIStageInfo/CloseBtn;wait 2;click Map/Stage9;wait 4;" + claim);
        Assert.Contains("ItemPosBoard/Num1 = 25", output.Substring(output.LastIndexOf("[UIGiftGuide]")));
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
        string data = BoardTests.Saved(12, () => DB.SetInt("HeartCount", 1));
        string output = StartTests.Play(data, BoardTests.LoseStage12 + BoardTests.LostStage12
            + "click UIPiggyEffect/OkBtn;wait 1;click UIRetry/RetryBtn;wait 1;show;click UINoMoreHearts/CloseBtn;wait 2;show");
        string[] shown = output.Split("[OverLayWindow]");
        Assert.Contains("[UINoMoreHearts]", shown[1]);
        Assert.Contains("[UIGameHead]", shown[1]);
        Assert.Contains("[Map]", shown[2]);
        Assert.Equal(0, (int)StartTests.Prefs(data)["HeartCount"]);
    }

    [Fact]
    public void E1_TryAgainWithNoHeartOpensTheNoHeartsWindowWhosePlayLeadsToTheStageInfo()
    {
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
