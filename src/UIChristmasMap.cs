using System.Collections.Generic;

/// <summary>
/// The Christmas map screen: the activity's time left, map, stars, retries and star box. Play
/// opens the next stage; the due level reward is granted when the map shows, and a reward granted
/// shows in UIChristmasReward. Closing it brings back the map's top bar.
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
            List<GameRewards.RewardValue> rewards = Activity.GetRewardItems(Activity.GetRewardIndex());
            Activity.SendReward(() => UIWindowManager.Singleton.GetUIWindow<UIChristmasReward>().ShowRewards(rewards));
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
            List<GameRewards.RewardValue> rewards = Activity.GetBoxItems(Activity.GetBoxIndex());
            Activity.SendBoxReward();
            UIWindowManager.Singleton.GetUIWindow<UIChristmasReward>().ShowRewards(rewards);
        }
    }

    public void OnClickClose()
    {
        FestivalManager.Instance.isFestivalMode = false;
        HideWindow();
        HudManager.Instance.ShowMapItems();
    }
}
