/// <summary>
/// The daily reward.
/// </summary>
public class UIDailyRewards : UIWindow
{

    public override void OnCreate()
    {
        AddChildComponentMouseClick("CloseBtn", () => mCurGameState.ClosePopUpWindow());
    }
}
