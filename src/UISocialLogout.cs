using Facebook.Unity;

/// <summary>
/// Asks whether to sign out of the social account: "OKBtn" signs out and closes, "CloseBtn"
/// closes.
/// </summary>
public class UISocialLogout : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("OKBtn", () =>
        {
            FB.LogOut();
            DB.DeleteKey("SocialUserId");
            mCurGameState.ClosePopUpWindow();
        });
        AddChildComponentMouseClick("CloseBtn", () =>
        {
            mCurGameState.ClosePopUpWindow();
        });
    }
}
