using GameAnalyticsSDK.Wrapper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The festival activities.
/// </summary>
public class FestivalManager
{
    public const string Key_First_Enter = "Key_First_Enter";

    public static FestivalManager Instance;

    public ChristmasActivity christmasActivity;
    public HalloweenActivity halloweenActivity;

    // Set while the player is in a festival: from its map into its stages and back.
    public bool isFestivalMode;
    // Set by the opener of UIHalloweenReward to show the reward list instead of the claim.
    public bool isSeeReward;

    private FestivalType m_currentType;

    public FestivalManager()
    {
        // The activities read Instance while they are built.
        Instance = this;
        christmasActivity = new ChristmasActivity();
        halloweenActivity = new HalloweenActivity();
    }

    /// <summary>
    /// The activity that last found itself open (null while it is still being built).
    /// </summary>
    public FestivalActivity CurrentActivity
    {
        get
        {
            if (m_currentType == FestivalType.Halloween)
            {
                return halloweenActivity;
            }
            return christmasActivity;
        }
    }

    public void SetCurrentActivity(FestivalType type)
    {
        m_currentType = type;
    }

    /// <summary>
    /// Reads the table into the activity: its dates, open level, the stage, map and reward tables
    /// it names, and its energy.
    /// </summary>
    public void LoadActivityConfig(string table, FestivalActivity activity)
    {
        ConfigOperator op = new ConfigOperator();
        JToken config = op.ReadTable(table);
        activity.festivalName = (string)config["festivalName"];
        activity.openLevel = (int)config["openLevel"];
        activity.startDate = (DateTime)config["startDate"];
        activity.endDate = (DateTime)config["endDate"];
        activity.stageTable = (string)config["stageTable"];
        activity.mapTable = (string)config["mapTable"];
        activity.rewardTable = (string)config["rewardTable"];
        activity.stages = op.ReadTable(activity.stageTable).ToObject<List<List<string>>>();
        activity.maps = op.ReadTable(activity.mapTable).ToObject<List<FestivalMap>>();
        activity.rewards = LoadActivityRewards(activity.rewardTable, op, activity.festivalName);
        activity.energy = new FestivalEnergy(activity.festivalName, (int)config["energyCount"], (int)config["energyRecoverMinutes"]);
    }

    /// <summary>
    /// One reward per row: the level (or star goal) and its items.
    /// </summary>
    public List<FestivalReward> LoadActivityRewards(string table, ConfigOperator op, string festivalName)
    {
        List<FestivalReward> rewards = new List<FestivalReward>();
        foreach (JToken row in op.ReadTable(table))
        {
            rewards.Add(new FestivalReward(festivalName, (int)row["level"], row.ToObject<GameRewards>()));
        }
        return rewards;
    }

    /// <summary>
    /// The activity's next stage opens in the stage info while it has energy and stages left.
    /// </summary>
    public void PlayNextStage(FestivalActivity activity)
    {
        if (activity.GetActivityEnergy() <= 0 || activity.FinishedStageId >= activity.stages.Count)
        {
            return;
        }
        activity.currentStageId = activity.FinishedStageId + 1;
        LoginState.Instance.PopUpStageInfo();
    }

    public void ShowFestivalMap()
    {
        isFestivalMode = true;
        CurrentActivity.ShowFestivalMap();
    }

    /// <summary>
    /// Hides the map while a festival stage is played; the festival mode stays.
    /// </summary>
    public void CloseFestivalMap()
    {
        if (m_currentType == FestivalType.Halloween)
        {
            UIWindowManager.Singleton.GetUIWindow<UIHalloweenMap>().HideWindow(true);
        }
        else
        {
            UIWindowManager.Singleton.GetUIWindow<UIChristmasMap>().HideWindow(true);
        }
    }

    /// <summary>
    /// The festival stage being played, from 1.
    /// </summary>
    public int GetCurrentStageId()
    {
        return CurrentActivity.currentStageId;
    }

    public int GetActivityEnergy()
    {
        return CurrentActivity.GetActivityEnergy();
    }

    public void AllLevelFinished()
    {
        FestivalActivity activity = CurrentActivity;
        if (activity != null)
        {
            activity.AllLevelFinished();
        }
    }

    /// <summary>
    /// Reports the first entry into each festival stage.
    /// </summary>
    public void FirstEnterAnalytics()
    {
        string key = Key_First_Enter + CurrentActivity.festivalName + GetCurrentStageId();
        if (!DB.HasKey(key))
        {
            DB.SetInt(key, 1);
            string eventName = CurrentActivity.festivalName.ToLower() + ":first_enter_" + GetCurrentStageId();
            GA_Wrapper.AddDesignEvent(eventName);
            AnalyticsEvent.Custom(eventName);
        }
    }
}
