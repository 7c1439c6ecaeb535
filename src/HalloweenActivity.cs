using System.Collections.Generic;

/// <summary>
/// The Halloween activity: open by the server switch, its dates and the open level; each failed
/// stage uses one energy; level rewards are claimed in UIHalloweenReward.
/// </summary>
public class HalloweenActivity : FestivalActivity
{
    public const string Key_ServerFlag = "OpenHalloween";

    public HalloweenActivity()
    {
        FestivalManager.Instance.LoadActivityConfig("HalloweenActivity", this);

        Init();
    }

    public override bool IsActive
    {
        get
        {
            if (ServerFlag.Instance.GetIntFlag(Key_ServerFlag) != 1)
            {
                return false;
            }
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }

    public override void RefreshActive()
    {
        if (LocalUser.Current.StageAvailableCount < openLevel || GetActivityCountDown().CompareTo(System.TimeSpan.Zero) <= 0)
        {
            IsActive = false;
        }
        else
        {
            IsActive = true;

            energy.RefreshEnergy();
            FestivalManager.Instance.SetCurrentActivity(FestivalType.Halloween);
        }
    }

    public override void ShowFestivalMap()
    {
        UIWindowManager.Singleton.GetUIWindow<UIHalloweenMap>().ShowWindow();
    }

    public override void LevelFail()
    {
        energy.UseEnergy();
    }

    public override void AllLevelFinished()
    {
        currentStageId = 0;
    }

    /// <summary>
    /// -1 gives the reward that is due now.
    /// </summary>
    public override List<GameRewards.RewardValue> GetRewardItems(int index = -1)
    {
        if (index < 0)
        {
            index = GetRewardIndex();
        }
        return rewards[index].rewardItems.Items;
    }

    public override int GetActivityEnergy()
    {
        return energy.EnergyCount;
    }
}
