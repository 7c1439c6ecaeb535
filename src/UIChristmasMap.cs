/// <summary>
/// The Christmas map screen: the activity's time left, map, stars, retries and star box. Play
/// opens the next stage; the due level reward is granted when the map shows.
/// </summary>
public class UIChristmasMap : UIWindow
{
    private UISprite mapBackground;
    private UILabel labelCountDown;
    private UILabel labelStars;
    private UILabel labelEnergy;

    private ChristmasActivity Activity
    {
        get { return FestivalManager.Instance.christmasActivity; }
    }

    public override void OnCreate()
    {
        base.OnCreate();

        mapBackground = GetChildComponent<UISprite>("MapBackground");
        labelCountDown = GetChildComponent<UILabel>("LabelCountDown");
        labelStars = GetChildComponent<UILabel>("LabelStars");
        labelEnergy = GetChildComponent<UILabel>("LabelEnergy");
        AddChildComponentMouseClick("ButtonPlay", OnClickPlay);
        AddChildComponentMouseClick("ButtonBox", OnClickBox);
        AddChildComponentMouseClick("ButtonClose", OnClickClose);
    }

    public override void OnShow()
    {
        base.OnShow();

        Activity.RefreshActive();
        if (Activity.IsSendRewards())
        {
            Activity.SendReward();
        }
        mapBackground.spriteName = "christmas_map_" + Activity.GetCurrentMap();
        labelCountDown.text = StringHelper.GetTimeCountDownString(Activity.GetActivityCountDown());
        labelStars.text = Activity.GetStarsCount().ToString();
        labelEnergy.text = Activity.GetActivityEnergy().ToString();
    }

    /// <summary>
    /// The next stage opens while retries are left and stages remain.
    /// </summary>
    private void OnClickPlay()
    {
        FestivalManager.Instance.PlayNextStage(Activity);
    }

    private void OnClickBox()
    {
        if (Activity.IsOpenBox())
        {
            Activity.SendBoxReward();
        }
    }

    public void OnClickClose()
    {
        FestivalManager.Instance.isFestivalMode = false;
        HideWindow();
    }
}
