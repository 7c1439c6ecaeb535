using System;

/// <summary>
/// Waits for the login: when it succeeds the window goes and the waiting call runs again; when it
/// fails the window goes.
/// </summary>
public class UIConnectWaitting : UIWindow
{
    private Action m_onConnected;

    public void ShowConnecting(Action onConnected)
    {
        m_onConnected = onConnected;
        GetChildComponent<UILabel>("Text").text = Localization.Get("Connecting");
        ShowWindow();
    }

    public override void OnUpdate()
    {
        KiiLoginState state = CloudLoginManager.Instance.CurrLoginState;
        if (state == KiiLoginState.LoginSuccess || state == KiiLoginState.LoginFailed || state == KiiLoginState.OffLine)
        {
            HideWindow();
            Action onConnected = m_onConnected;
            m_onConnected = null;
            if (state == KiiLoginState.LoginSuccess && onConnected != null)
            {
                onConnected();
            }
        }
    }
}
