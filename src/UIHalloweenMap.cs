/// <summary>
/// The Halloween map screen. A due level reward opens UIHalloweenReward to be claimed; the reward
/// list button opens it as a preview. Closing it brings back the map's top bar.
/// </summary>
public class UIHalloweenMap : UIWindow
{
    private UISprite mapBackground;

    private HalloweenActivity Activity
    {
        get { return FestivalManager.Instance.halloweenActivity; }
    }

    public override void OnCreate()
    {
        base.OnCreate();

        mapBackground = GetChildComponent<UISprite>("MapBackground");
        AddChildComponentMouseClick("ButtonPlay", OnClickPlay);
        AddChildComponentMouseClick("ButtonRewardList", OnClickRewardList);
        AddChildComponentMouseClick("ButtonClose", OnClickClose);
    }

    public override void OnShow()
    {
        base.OnShow();

        Activity.RefreshActive();
        ChangeMap();
        if (Activity.IsSendRewards())
        {
            LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIHalloweenReward>());
        }
    }

    /// <summary>
    /// Shows the background of the map the player's progress is on.
    /// </summary>
    public void ChangeMap()
    {
        mapBackground.spriteName = "halloween_map_" + Activity.GetCurrentMap();
    }

    private void OnClickPlay()
    {
        FestivalManager.Instance.PlayNextStage(Activity);
    }

    private void OnClickRewardList()
    {
        FestivalManager.Instance.isSeeReward = true;
        LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIHalloweenReward>());
    }

    public void OnClickClose()
    {
        FestivalManager.Instance.isFestivalMode = false;
        HideWindow();
        HudManager.Instance.ShowMapItems();
    }
}
