/*
 * A popup that offers a video ad to continue a lost level. When the ad finishes, it hides itself
 * and makes the UIGameEnd window visible again.
 */
using System;
using UnityEngine;

public class UIGameEndWatchVideo : UIWindow
{
    UILabel m_watchVideoHint;
    /// <summary>
    /// Stays empty unless the skin check in OnCreate sets a specific ad id.
    /// </summary>
    String adid = String.Empty;

    public UIGameEndWatchVideo()
    {
        
    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_watchVideoHint = GetChildComponent<UILabel>("MessageLabel");
        AddChildComponentMouseClick("PlayVideoBtn", OnPlayVideo);
        AddChildComponentMouseClick("CloseBtn", OnCloseBtn);

        if(GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            adid = "fiveMoves";
        }

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    void OnPlayVideo()
    {
        GlobalVars.Ads.ShowVideo(() =>
        {
            // This runs only through the ad's completion callback, not when the play button is
            // tapped.
            HideWindow();
            UIWindowManager.Singleton.GetUIWindow<UIGameEnd>().mUIObject.gameObject.SetActive(true);
        },adid);
    }

    void OnCloseBtn()
    {
        HideWindow();
    }
}
