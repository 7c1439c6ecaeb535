using System;

/// <summary>
/// The login screen shown at start-up to a returning player; its start button, or the start-up
/// itself for a new player, enters the game on the map.
/// </summary>
public class UILogin : UIWindow
{
    public override void OnCreate()
    {
        GetChildComponent<UILabel>("StartBtn").text = Localization.Get("StartGame");
        AddChildComponentMouseClick("StartBtn", () => EnterGame(null));
    }

    /// <summary>
    /// The top bar, the colour mask and the tutorials are made, the flow becomes the map and the
    /// map state sets the map up.
    /// </summary>
    public static void EnterGame(Action onEntered)
    {
        GlobalVars.InitFinished = true;
        if (UIWindowManager.Singleton.IsVisible<UILogin>())
        {
            UIWindowManager.Singleton.GetUIWindow<UILogin>().HideWindow();
        }
        Match3Application.Singleton.EnterLoading();
        new CookyHudManager();
        new FtueManager();
        GlobalVars.CurAppFlow = TAppFlow.Map;
        BaseApplication.BaseSingleton.mCurGameState.DoInitState();
        if (GlobalVars.UseMusic)
        {
            AudioController.PlayMusic("MapMusic");
        }
        if (onEntered != null)
        {
            onEntered();
        }
    }
}
