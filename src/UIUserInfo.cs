/// <summary>
/// Another player's name, head and stage, as uploaded to the cloud.
/// </summary>
public class UIUserInfo : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () =>
        {
            mCurGameState.ClosePopUpWindow();
        });
    }

    public void ShowDetailsByUserId(string userId)
    {
        CloudStore.Instance.GetUserData(userId, user =>
        {
            if (user == null)
            {
                return;
            }
            GetChildComponent<UILabel>("UserName").text = user.DisplayName;
            GetChildComponent<UILabel>("StageNum").text = user.FinishedStage.ToString();
            GetChildComponent<SocialHeadTexture>("SocialHead").TryDisplayHead(user.HeadUrl);
            mCurGameState.PopUpSubWindow(this);
        });
    }

    /// <summary>
    /// The back key closes it as its close button does.
    /// </summary>
    public void OnBack()
    {
        mCurGameState.ClosePopUpWindow();
    }
}
