/// <summary>
/// Tells how to get more stars to open a blocker.
/// </summary>
public class UIGetMoreStar : UIWindow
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
