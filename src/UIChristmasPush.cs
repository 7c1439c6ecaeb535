/// <summary>
/// The Christmas push on the map: its retries are back. Go opens the Christmas map.
/// </summary>
public class UIChristmasPush : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();

        AddChildComponentMouseClick("ButtonGo", delegate
        {
            LoginState.Instance.ClosePopUpWindow(true);
            FestivalManager.Instance.SetCurrentActivity(FestivalType.Christmas);
            FestivalManager.Instance.ShowFestivalMap();
        });
        AddChildComponentMouseClick("ButtonClose", delegate
        {
            LoginState.Instance.ClosePopUpWindow(true);
        });
    }
}
