/// <summary>
/// The developer panel, open once an OpenDev reward code was used.
/// </summary>
public class UIDevelopControl : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () =>
        {
            mCurGameState.ClosePopUpWindow();
        });
    }
}
