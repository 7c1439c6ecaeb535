/// <summary>
/// The window that asks the player's friends for something; request type 0 asks for hearts.
/// </summary>
public class UIFriendsRequest : UIWindow
{
    public int RequestType;

    public void ShowFriendRequestUI(int requestType)
    {
        RequestType = requestType;
        BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(this);
    }
}
