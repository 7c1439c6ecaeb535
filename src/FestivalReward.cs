/*
 * Holds one reward tier: its threshold rewardLevel, the items it grants and a claim flag. The
 * constructor reads the saved flag, the HadReward setter saves it on each change, and
 * IsSendRewards offers the tier only until it is claimed.
 */
using UnityEngine;

/// <summary>
/// 节日奖励.
/// </summary>
public class FestivalReward
{
    public const string Key_Had_Reward = "Key_Had_Reward";

    public string festivalName;
    public int rewardLevel;     //配置奖励的关卡ID.

    public GameRewards rewardItems;    //节日活动奖励物品名次.
    private bool hadReward;     //是否已经领取用于标记在关卡ID之后只会发送一次奖励.

    public FestivalReward(string festivalName, int rewardLevel, GameRewards rewardItems)
    {
        this.festivalName = festivalName;
        this.rewardItems = rewardItems;
        this.rewardLevel = rewardLevel;

        // The key joins Key_Had_Reward, festivalName and rewardLevel, so tiers with the same
        // festival name and level share one flag.
        HadReward = DB.GetInt(Key_Had_Reward + festivalName + rewardLevel, 0) > 0 ? true : false;
    }

    public bool HadReward
    {
        get
        {
            return hadReward;
        }

        set
        {
            hadReward = value;
            DB.SetInt(Key_Had_Reward + festivalName + rewardLevel, hadReward ? 1 : 0);
        }
    }

    /// <summary>
    /// 重置已经领取的状态.
    /// </summary>
    public void ResetData()
    {
        HadReward = false;
    }

    /// <summary>
    /// 检查关卡是否能够发送指定排行的奖励.
    /// </summary>
    /// <param name="level">当前完成的关卡ID.</param>
    /// <returns></returns>
    public bool IsSendRewards(int level)
    {
        //如果已经领取过则直接返回不加人.
        if (HadReward)
        {
            return false;
        }

        // level is whatever the caller measures: FinishedStageId for rank rewards, the star total
        // for Christmas star boxes.
        if (level >= rewardLevel)
        {
            return true;
        }

        return false;
    }
}
