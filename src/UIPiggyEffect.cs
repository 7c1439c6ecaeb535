/// <summary>
/// The piggy's fill effect after a level: the level's coins go into the piggy and show with
/// what it holds; its button leads on to the retry window.
/// </summary>
public class UIPiggyEffect : UIWindow
{
    public override void OnCreate()
    {
        AddChildComponentMouseClick("OkBtn", () =>
        {
            GameState.Instance.ClosePopUpWindow();
            GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
        });
    }

    public override void OnShow()
    {
        GetChildComponent<UILabel>("AddCoin").text = "+" + PiggyManager.Instance.FillPiggy();
        GetChildComponent<UILabel>("PiggyCoin").text = PiggyManager.Instance.CurrCoin.ToString();
    }
}
