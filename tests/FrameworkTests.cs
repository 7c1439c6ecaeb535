/*
 * Tests for the window framework's pop-up stack and a few single windows, each opened from the map
 * by scripted clicks. They check coins, saved keys, and which window LoginState reports on top as
 * windows open and close.
 */
using System;
using UnityEngine;
using Xunit;

// The framework's windows and pop-up stack, reached from the map through the start's commands.
public class FrameworkTests
{
    [Fact]
    public void SocialPopLoginPaysTheFacebookGoldOnce()
    {
        Harness.Map();
        // Logging in from the pop-up pays 100 coins and sets the pending Facebook gold back to 0,
        // so it is paid once. Closing then leaves no pop-up on the stack.
        Harness.Run("click MainBtn;click FacebookBtn;click UIFacebookPop/SocialLoginBtn;wait 0.2");
        Assert.Equal(100, LocalUser.Current.Coins);
        Assert.Equal(0, GlobalVars.GiveFacebookGold);
        Harness.Run("click UIFacebookPop/CloseBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIFacebookPop>());
        Assert.Null(LoginState.Instance.GetPopUpWindow());
    }

    [Fact]
    public void SwitchToAnotherAccountCancelledKeepsTheOldOne()
    {
        // A social id already saved makes the login ask before switching. Cancelling keeps that id
        // and pays nothing.
        Harness.Map(() => DB.SetString("SocialUserId", "old-account"));
        Harness.Run("click MainBtn;click FacebookBtn;click UIFacebookPop/SocialLoginBtn;wait 0.2;click UIFacebookSwitchNotice/CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIFacebookSwitchNotice>());
        Assert.Equal("old-account", DB.GetString("SocialUserId"));
        Assert.Equal(0, LocalUser.Current.Coins);
    }

    [Fact]
    public void SubWindowKeepsTheOneBelowAndClosingRestoresIt()
    {
        Harness.Map();
        Harness.Run("click MainBtn;click FacebookBtn");
        UIWindow below = LoginState.Instance.GetPopUpWindow();
        UIPayType sub = UIWindowManager.Singleton.GetUIWindow<UIPayType>();
        // One engine step shows the sub-window over the open pop-up, and both stay visible.
        LoginState.Instance.PopUpSubWindow(sub);
        Engine.Step();
        Assert.Equal(1, LoginState.Instance.SubWindowCount);
        Assert.True(below.Visible && sub.Visible);
        // The first close removes only the sub-window and brings back the pop-up below. The second
        // closes that pop-up. A third close returns false, since nothing is left to close.
        Assert.True(LoginState.Instance.ClosePopUpWindow());
        Assert.Equal(0, LoginState.Instance.SubWindowCount);
        Assert.Same(below, LoginState.Instance.GetPopUpWindow());
        Assert.True(LoginState.Instance.ClosePopUpWindow());
        Assert.False(LoginState.Instance.ClosePopUpWindow());
    }

    [Fact]
    public void PiggyClearEmptiesThePiggyAndCloses()
    {
        Harness.Map(() => DB.SetInt("PiggyCoin", 340));
        // Confirming the clear empties the 340 saved coins to 0 and closes the window.
        Harness.Run("click MainBtn;click PiggyClearBtn;click UIPiggyClear/SureBtn");
        Assert.Equal(0, PiggyManager.Instance.CurrCoin);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIPiggyClear>());
    }
}
