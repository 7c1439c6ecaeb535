/// <summary>
/// The small notice that the game connects to its server; it goes once the login has ended.
/// </summary>
public class UICloudConnect : UIWindow
{
    public void ShowWifiState()
    {
        GetChildComponent<UILabel>("State").text = Localization.Get("CloudConnecting");
        ShowWindow();
    }

    public override void OnUpdate()
    {
        if (CloudLoginManager.Instance == null || CloudLoginManager.Instance.CurrLoginState != KiiLoginState.Logining)
        {
            HideWindow();
        }
    }
}
