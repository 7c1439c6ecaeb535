/// <summary>
/// How to play: the rules, shown from the settings.
/// </summary>
public class UIHowToPlay : UIWindow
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
