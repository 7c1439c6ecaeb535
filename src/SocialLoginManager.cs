using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Social (Facebook) sign-in. A login under another account than the one saved asks first
/// whether to switch; a successful login pays the pending GlobalVars.GiveFacebookGold, once.
/// </summary>
public class SocialLoginManager
{
    public static SocialLoginManager Instance { get; private set; }

    public static void Init()
    {
        Instance = new SocialLoginManager();
    }

    public void Login(Action onSuccess = null, Action onFail = null, int from = -1)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, result =>
        {
            if (result.Error != null || result.Cancelled || result.AccessToken == null)
            {
                if (onFail != null)
                {
                    onFail();
                }
                return;
            }
            string userId = result.AccessToken.UserId;
            string savedId = DB.GetString("SocialUserId");
            if (savedId != "" && savedId != userId)
            {
                Action ask = () =>
                {
                    UIWindowManager.Singleton.GetUIWindow<UIFacebookSwitchNotice>();
                    UIFacebookSwitchNotice.ShowNotice(() => OnLogined(userId, onSuccess), () =>
                    {
                        FB.LogOut();
                        if (onFail != null)
                        {
                            onFail();
                        }
                    });
                };
                // At start-up no game state exists yet: the question waits until the map shows.
                if (BaseApplication.BaseSingleton.mCurGameState == null)
                {
                    m_switchQuestion = ask;
                }
                else
                {
                    ask();
                }
                return;
            }
            OnLogined(userId, onSuccess);
        });
    }

    // The switch question of the start-up's login, waiting for the map.
    private Action m_switchQuestion;

    private void OnLogined(string userId, Action onSuccess)
    {
        DB.SetString("SocialUserId", userId);
        // The gold is given once ("HasGiveFacebookGold").
        if (GlobalVars.GiveFacebookGold > 0 && DB.GetInt("HasGiveFacebookGold") == 0)
        {
            LocalUser.Current.Coins += GlobalVars.GiveFacebookGold;
            DB.SetInt("HasGiveFacebookGold", 1);
        }
        GlobalVars.GiveFacebookGold = 0;
        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    /// <summary>
    /// True once a social login succeeded on this device (until the logout).
    /// </summary>
    public bool HasLogined()
    {
        return DB.GetString("SocialUserId") != "";
    }

    /// <summary>
    /// Makes the button the signed-in account's: the social sprite and the logout text.
    /// </summary>
    public void RefreshLoginBtn(UnityEngine.GameObject button)
    {
        button.GetComponent<UIButton>().normalSprite = "BtnFacebook";
        UIToolkits.FindComponent<UILabel>(button.transform, "SocialText").text = Localization.Get("SocialLogout");
    }

    /// <summary>
    /// True once the social SDK has been set up (by the first login).
    /// </summary>
    public bool HasCreatedSocialLoginAdapter()
    {
        return FB.IsInitialized;
    }

    // Whether the app is in the background; the social session is left alone meanwhile.
    public bool IsPaused;

    public void OnPause()
    {
        IsPaused = true;
    }

    public void OnResume()
    {
        IsPaused = false;
    }

    /// <summary>
    /// Run each frame once loading has ended; the social SDK answers through its callbacks, so
    /// only a waiting switch question is asked, once the map shows.
    /// </summary>
    public void Update()
    {
        if (m_switchQuestion != null && GlobalVars.CurAppFlow == TAppFlow.Map)
        {
            Action question = m_switchQuestion;
            m_switchQuestion = null;
            question();
        }
    }
}
