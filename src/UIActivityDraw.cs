/// <summary>
/// The activity's lucky draw.
/// </summary>
public class UIActivityDraw : UIWindow
{

    public override void OnCreate()
    {
        AddChildComponentMouseClick("CloseBtn", () => mCurGameState.ClosePopUpWindow());
    }
}
