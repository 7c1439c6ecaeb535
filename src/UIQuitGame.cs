/// <summary>
/// Asks whether to give up the level: quit loses it (the retry window follows once the fail has
/// shown), close plays on.
/// </summary>
public class UIQuitGame : UIWindow
{
    public override void OnCreate()
    {
        AddChildComponentMouseClick("QuitBtn", OnQuit);
        AddChildComponentMouseClick("CloseBtn", () => GameState.Instance.ClosePopUpWindow());
    }

    private void OnQuit()
    {
        GameState.Instance.QuitGame();
        Timer.AddDelayFunc(GameLogic.EndAnimTime, () => GameState.Instance.PopUpRetryUI(false));
    }
}
