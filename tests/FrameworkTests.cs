using System;
using UnityEngine;
using Xunit;

// The framework's windows and pop-up stack, driven through the start's commands (issue 2).
public class FrameworkTests
{
    static T Pop<T>() where T : UIWindow, new()
    {
        T window = UIWindowManager.Singleton.GetUIWindow<T>();
        LoginState.Instance.PopUpWindow(window);
        Engine.Step();
        return window;
    }

    [Fact]
    public void SocialPopLoginPaysTheFacebookGoldOnce()
    {
        Harness.Start();
        SocialLoginManager.Init();
        int coins = LocalUser.Current.Coins;
        Pop<UIFacebookPop>();
        Harness.Run("click UIFacebookPop/SocialLoginBtn\nwait 0.2");
        Assert.Equal(coins + 100, LocalUser.Current.Coins);
        Assert.Equal(0, GlobalVars.GiveFacebookGold);
        Harness.Run("click UIFacebookPop/CloseBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIFacebookPop>());
        Assert.Null(LoginState.Instance.GetPopUpWindow());
    }

    [Fact]
    public void SwitchNoticeRunsEachCallbackOnceAndCloses()
    {
        Harness.Start();
        UIWindowManager.Singleton.GetUIWindow<UIFacebookSwitchNotice>();
        int ok = 0, cancel = 0;
        UIFacebookSwitchNotice.ShowNotice(() => ok++, () => cancel++);
        Engine.Step();
        Assert.Contains("[UIFacebookSwitchNotice]", Harness.Run("show"));
        Harness.Run("click UIFacebookSwitchNotice/OKBtn");
        Assert.Equal(1, ok);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIFacebookSwitchNotice>());
        UIFacebookSwitchNotice.ShowNotice(() => ok++, () => cancel++);
        Harness.Run("click UIFacebookSwitchNotice/CancelBtn");
        Assert.Equal(1, ok);
        Assert.Equal(1, cancel);
    }

    [Fact]
    public void SubWindowKeepsTheOneBelowAndClosingRestoresIt()
    {
        Harness.Start();
        UIFacebookPop below = Pop<UIFacebookPop>();
        UIPayType sub = UIWindowManager.Singleton.GetUIWindow<UIPayType>();
        LoginState.Instance.PopUpSubWindow(sub);
        Engine.Step();
        Assert.Equal(1, LoginState.Instance.SubWindowCount);
        Assert.True(below.Visible && sub.Visible);
        Assert.True(LoginState.Instance.ClosePopUpWindow());
        Assert.Equal(0, LoginState.Instance.SubWindowCount);
        Assert.Same(below, LoginState.Instance.GetPopUpWindow());
        Assert.True(LoginState.Instance.ClosePopUpWindow());
        Assert.False(LoginState.Instance.ClosePopUpWindow());
    }

    [Fact]
    public void PiggyClearEmptiesThePiggyAndCloses()
    {
        Harness.Start();
        new PiggyManager().CurrCoin = 340;
        Pop<UIPiggyClear>();
        Harness.Run("click UIPiggyClear/SureBtn");
        Assert.Equal(0, PiggyManager.Instance.CurrCoin);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIPiggyClear>());
    }

    [Fact]
    public void FailedFtueButtonsCallTheirHandlers()
    {
        Harness.Start();
        UIFailedFTUE window = Pop<UIFailedFTUE>();
        int help = 0, restart = 0;
        Harness.Run("click UIFailedFTUE/TryAgainBtn");
        window.NeedHelpFunc = () => help++;
        window.RestartFunc = () => restart++;
        Harness.Run("click UIFailedFTUE/NeedHelpBtn\nclick UIFailedFTUE/TryAgainBtn");
        Assert.Equal(1, help);
        Assert.Equal(1, restart);
    }

    [Fact]
    public void WatchVideoBringsTheGameEndBackAfterTheVideo()
    {
        Harness.Start();
        GlobalVars.Ads = new LandeTroAdapter();
        UIGameEnd gameEnd = UIWindowManager.Singleton.GetUIWindow<UIGameEnd>();
        UIGameEndWatchVideo window = UIWindowManager.Singleton.GetUIWindow<UIGameEndWatchVideo>();
        window.ShowWindow();
        Harness.Run("click UIGameEndWatchVideo/PlayVideoBtn\nwait 0.1");
        Assert.False(window.Visible);
        Assert.True(gameEnd.mUIObject.activeSelf);
        window.ShowWindow();
        Harness.Run("click UIGameEndWatchVideo/CloseBtn");
        Assert.False(window.Visible);
    }

    [Fact]
    public void BackKeyReachesTheState()
    {
        Harness.Start();
        Pop<UIPayType>();
        Assert.True(UIWindowManager.Singleton.IsVisible<UIPayType>());
        Harness.Run("back\nwait 0.1");
        Assert.Equal(1, ((TestLoginState)LoginState.Instance).BackKeys);
    }

    [Fact]
    public void DelayedCallsRunAfterTheirTimeAndEncodedFieldsRoundTrip()
    {
        Harness.Start();
        bool ran = false;
        Timer.AddDelayFunc(0.5f, () => ran = true);
        Engine.RunSeconds(0.4f);
        Assert.False(ran);
        Engine.RunSeconds(0.2f);
        Assert.True(ran);
        DB.InitEncryptionField(new[] { "Coins" });
        DB.SetInt("Coins", 1234);
        Assert.Equal(1234, DB.GetInt("Coins"));
        Assert.NotEqual(1234, PlayerPrefs.GetInt("Coins"));
    }
}
