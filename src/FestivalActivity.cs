/*
 * Holds the shared state of a festival event: the stage list, background maps, rank rewards,
 * shared energy and the player's progress. Each saved value is stored under a key suffixed by
 * festivalName, so different festival names keep separate progress. Subclasses load config and
 * then call Init, which asks RefreshActive whether the event is open. If it is open, Init restores
 * saved progress and stars; if it is closed, Init wipes them and resets rewards, once per closed
 * period. GetActivityCountDown gives each player a window as long as the configured event, counted
 * from their first open, and SendReward grants one rank tier per call.
 */
using GameAnalyticsSDK.Wrapper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// 节日活动基类.
/// </summary>
public abstract class FestivalActivity
{
    public const string Key_FinishStageId = "Key_FinishStageId";    //玩家完成的关卡ID.
    public const string Key_User_Open_Date = "Key_User_Open_Date";  //用户第一次打开活动的时间.
    public const string Key_Stage_Stars = "Key_Stage_Stars";       //每关的星级.
    /// <summary>
    /// Present while the event is closed and its data already wiped; deleted when the event
    /// reopens, so the next closure wipes again.
    /// </summary>
    public const string Key_Clear_Data = "Key_Clear_Data";          //清除活动的标记.

    //活动保存.
    public string festivalName; //节日名称  例如万圣节：Halloween.
    public int openLevel;       //活动开启增加大于玩家关卡ID时显示活动入口.
    public DateTime startDate;  //活动开始时间.
    public DateTime endDate;    //活动结束时间.
    public string stageTable;   //关卡表.
    public string mapTable;     //地图表.
    public string rewardTable;  //奖励表.
    public FestivalEnergy energy;   //活动能量.

    //关卡，地图，奖励列表.
    public List<List<string>> stages;
    public List<FestivalMap> maps;
    public List<FestivalReward> rewards;

    protected bool isActive;    //活动是否已开放.
    private DateTime userOpenDate;  //用户的活动开始时间.

    /// <summary>
    /// Indexed by stage id with length stages.Count, and saved as a whole by SetStageStars.
    /// </summary>
    private int[] stageStars;   //记录玩家每关过关时的星级.

    private int finishedStageId; //玩家完成的关卡ID.
    /// <summary>
    /// Not saved; set to FinishedStageId + 1 whenever progress is reset.
    /// </summary>
    public int currentStageId;  //玩家当前进行的关卡ID.

    public abstract bool IsActive { get; set; }

    public DateTime UserOpenDate
    {
        get
        {
            return userOpenDate;
        }
        set
        {
            userOpenDate = value;
            // Stored as text with Convert.ToString and read back with Convert.ToDateTime, both
            // using the current culture's format.
            DB.SetString(Key_User_Open_Date + festivalName, Convert.ToString(userOpenDate));
        }
    }

    public int[] StageStars
    {
        get
        {
            return stageStars;
        }
        set
        {
            stageStars = value;
        }
    }

    public int FinishedStageId
    {
        get
        {
            return finishedStageId;
        }

        set
        {
            finishedStageId = value;
            DB.SetInt(Key_FinishStageId + festivalName, finishedStageId);
        }
    }

    public virtual void Init()
    {
        // RefreshActive runs first because the branch below depends on IsActive.
        RefreshActive();

        //获取关卡总数.
        StageStars = new int[stages.Count];
        if (IsActive)
        {
            //根据保存处理活动中的关卡进度.
            FinishedStageId = DB.GetInt(Key_FinishStageId + festivalName, 0);
            // Progress at or past the last stage means the whole run is done, e.g. 20 finished of
            // 20 stages.
            if (FinishedStageId >= stages.Count)
            {
                FestivalManager.Instance.AllLevelFinished();
            }

            //处理星级.
            StageStars = DB.GetIntArray(Key_Stage_Stars + festivalName, 0, stages.Count);

            //清除活动数据的标记.
            if (DB.HasKey(Key_Clear_Data + festivalName))
            {
                DB.DeleteKey(Key_Clear_Data + festivalName);
            }
        }
        else
        {
            // The flag makes the wipe happen once per closed period rather than on every Init
            // while closed.
            if (!DB.HasKey(Key_Clear_Data + festivalName))
            {
                //清除活动进行中的关数.
                FinishedStageId = 0;
                currentStageId = FinishedStageId + 1;

                //清除活动进行中的星数.
                StageStars = new int[stages.Count];
                DB.SetIntArray(Key_Stage_Stars + festivalName, StageStars);

                for (int i = 0; i < rewards.Count; i++)
                {
                    rewards[i].ResetData();
                }

                //清除活动数据的标记.
                DB.SetInt(Key_Clear_Data + festivalName, 1);
            }
        }
    }

    /// <summary>
    /// 刷新检查活动是否开放.
    /// </summary>
    public abstract void RefreshActive();

    /// <summary>
    /// 获得距离活动结束的时间.
    /// </summary>
    /// <returns></returns>
    public TimeSpan GetActivityCountDown()
    {
        // A saved open date keeps the player's window fixed across sessions; it is saved again on
        // each call through the setter.
        if (DB.HasKey(Key_User_Open_Date + festivalName))
        {
            UserOpenDate = Convert.ToDateTime(DB.GetString(Key_User_Open_Date + festivalName, GlobalVars.TimeNow.ToString()));
        }
        else
        {
            // Without a saved date, a player can start a window only while the clock is inside the
            // configured event period.
            if (GlobalVars.TimeNow.CompareTo(startDate) < 0 || GlobalVars.TimeNow.CompareTo(endDate) > 0)
            {
                return TimeSpan.Zero;
            }
            UserOpenDate = GlobalVars.TimeNow;
        }

        // Example: a 10-day event first opened on its 4th day ends for this player 13 days after
        // startDate, 3 days past endDate.
        DateTime userActivityEndDate = UserOpenDate + (endDate - startDate);
        if ((userActivityEndDate - GlobalVars.TimeNow).TotalSeconds < 0)
        {
            // An expired window drops the saved date, so a later call starts a new window only if
            // the clock is back inside the event period.
            DB.DeleteKey(Key_User_Open_Date + festivalName);
            return TimeSpan.Zero;
        }
        return userActivityEndDate - GlobalVars.TimeNow;
    }

    /// <summary>
    /// 检查当前关卡是否达到能领取活动奖励的关卡数量.
    /// </summary>
    /// <returns>true 达到指定关卡  false 没有达到指定关卡.</returns>
    public bool IsSendRewards()
    {
        // True when any unclaimed tier has its rewardLevel at or below FinishedStageId.
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].IsSendRewards(FinishedStageId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取可领养节日奖励的排名ID.
    /// </summary>
    /// <returns>-1表示没有奖励可领取,否则为指定值.</returns>
    public int GetRewardIndex()
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].IsSendRewards(FinishedStageId))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 发放奖励.
    /// </summary>
    /// <param name="callback">发放奖励的回调函数,主要用于显示界面奖励.</param>
    public void SendReward(Action callback = null)
    {
        //记录当前的指定排名.
        int currentRank = -1;

        //获得指定排名.
        List<GameRewards.RewardValue> rewardValues = null;
        for (int i = 0; i < rewards.Count; i++)
        {
            // Compared with a fresh GetRewardIndex on each pass; the break right after marking the
            // tier keeps that index from moving to the next tier, so at most one tier is granted
            // per call, and currentRank is 1-based.
            if (i == GetRewardIndex())
            {
                rewards[i].HadReward = true;
                rewardValues = rewards[i].rewardItems.Items;
                currentRank = i + 1;
                break;
            }
        }

        //发放奖励.
        if (rewardValues != null)
        {
            // Items are dispatched by type the same way as in ChristmasActivity.SendBoxReward.
            for (int i = 0; i < rewardValues.Count; i++)
            {
                if (rewardValues[i].Type == GameRewardType.Gold)
                {
                    PaymentManager.GetInstance().AddCoins(rewardValues[i].Value, true);
                }
                else if (rewardValues[i].Type == GameRewardType.Item)
                {
                    if (rewardValues[i].ItemId == PurchasedItem.Item_InfiniteHeart)
                    {
                        HeartManager.StartFreeHeart(rewardValues[i].TimeLimit);
                    }
                    else if (rewardValues[i].ItemId == PurchasedItem.ItemPreGame_AddEatColor && rewardValues[i].TimeLimit > 0)
                    {
                        ItemTimeLimitManager.Instance.SetItemTimeLimit(rewardValues[i].ItemId, rewardValues[i].TimeLimit);
                    }
                    else
                    {
                        GameUserItemManager.Instance.AddItem(rewardValues[i].ItemId, rewardValues[i].Value, rewardValues[i].TimeLimit);
                    }
                }
            }

            // The callback runs only when a tier was granted, after its items are added.
            if (callback != null)
            {
                callback();
            }

            //获得圣诞节赠送的额外星星.
            if (festivalName == FestivalType.Christmas.ToString())
            {
                GA_Wrapper.AddDesignEvent("christmas:bouns_rank_" + currentRank);
                AnalyticsEvent.Custom("christmas:bouns_rank_" + currentRank);
            }
        }

        //当玩家完成本期全部关卡后，释放对上次活动缓存.
        if (FinishedStageId >= stages.Count)
        {
            // Reached even when no tier was granted in this call.
            FestivalManager.Instance.AllLevelFinished();
        }
    }

    /// <summary>
    /// 获取当前关卡.
    /// </summary>
    public virtual string GetActivityStage(int stageId, int seed = 0)
    {
        // Both branches return column 0 of the stageId row, so the result depends only on stageId.
        if (seed == 0)
        {
            //seed为0表示使用表的第一列地图.
            return stages[stageId][0];
        }
        else
        {
            return stages[stageId][0];
        }
    }

    /// <summary>
    /// 获取当前指定关卡的星级.
    /// </summary>
    /// <param name="stageId">关卡ID.</param>
    public virtual int GetStageStars(int stageId)
    {
        // stageId indexes the array directly and must be within 0 to stages.Count - 1.
        return StageStars[stageId];
    }

    /// <summary>
    /// 设置指定关卡的星级.
    /// </summary>
    /// <param name="stageId">关卡ID.</param>
    /// <param name="stars">星级.</param>
    public virtual void SetStageStars(int stageId, int stars)
    {
        StageStars[stageId] = stars;
        // The full array is saved on every change.
        DB.SetIntArray(Key_Stage_Stars + festivalName, StageStars);
    }

    /// <summary>
    /// 检查当前的关卡是否满足更换背景图片条件.
    /// </summary>
    /// <returns></returns>
    public virtual bool NeedSwitchMap()
    {
        // Starts at 1, so the first map never counts as a switch; true when the next stage,
        // FinishedStageId + 1, equals a later map's startLevel. Example: maps 1–10 and 11–20 with
        // 10 stages finished give true.
        for (int i = 1; i < maps.Count; i++)
        {
            if (FinishedStageId + 1 == maps[i].startLevel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 当前需要显示的地图索引.
    /// </summary>
    /// <returns></returns>
    public virtual int GetCurrentMap()
    {
        for (int i = 0; i < maps.Count; i++)
        {
            // Picks the first map whose inclusive range holds the next stage, e.g. 15 finished
            // gives stage 16 and index 1 with the maps above; falls back to 0 when none match.
            if (FinishedStageId + 1 >= maps[i].startLevel && FinishedStageId + 1 <= maps[i].endLevel)
            {
                return i;
            }
        }
        return 0;
    }

    public abstract int GetActivityEnergy();

    /// <summary>
    /// 获得节日活动指定排名的奖励物品.
    /// </summary>
    /// <param name="index">奖励排名索引.</param>
    /// <returns></returns>
    public abstract List<GameRewards.RewardValue> GetRewardItems(int index = -1);

    public virtual bool IsGetAllReward()
    {
        // An empty rewards list counts as all claimed.
        for (int i = 0; i < rewards.Count; i++)
        {
            if (!rewards[i].HadReward)
            {
                return false;
            }
        }
        return true;
    }

    public abstract void ShowFestivalMap();

    public abstract void LevelFail();

    public abstract void AllLevelFinished();
}
