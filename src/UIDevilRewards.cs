/// <summary>
/// The devil reward offered on a lost hard stage: the coins and pet points a first win of it
/// gives; its button leads on to the retry window.
/// </summary>
public class UIDevilRewards : UIWindow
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
        HardStage hardStage = CapsConfig.GetHardStage(GlobalVars.CurStageNum);
        GetChildComponent<UILabel>("Coin").text = hardStage.Coin.ToString();
        GetChildComponent<UILabel>("PetPoint").text = hardStage.PetPoint.ToString();
    }
}
