/*
 * Runs the Christmas event on top of FestivalActivity. It adds a retry counter saved under
 * Key_Energy_Count and a list of star boxes whose thresholds are checked against the total stars
 * in StageStars. The constructor loads config and star boxes through FestivalManager, then Init
 * subscribes to the shared FestivalEnergy before the base Init runs. LevelFail spends retries, and
 * once they run out it spends one shared energy and rewinds stage progress to the start. Star
 * boxes are claimed in list order: GetBoxIndex finds the first unclaimed box within reach, and
 * SendBoxReward grants it and marks it.
 */
using GameAnalyticsSDK.Wrapper;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// 圣诞节日活动.
/// </summary>
public class ChristmasActivity : FestivalActivity
{
    /// <summary>
    /// Saved retry count, written by the EnergyCount setter and read back in Init only while the
    /// shared energy is above zero.
    /// </summary>
    public const string Key_Energy_Count = "Christmas_Key_Energy_Count";
    /// <summary>
    /// Value restored on every OnAddEnergy, and used by Init when no saved count exists.
    /// </summary>
    public const int MaxEnergyCount = 3;

    /// <summary>
    /// IsActive returns false unless the server flag under this key equals exactly 1, whatever
    /// RefreshActive stored.
    /// </summary>
    public const string Key_ServerFlag = "OpenChristmas";

    //剩余活动能量次数.
    private int energyCount;
    public int EnergyCount
    {
        get
        {
            return energyCount;
        }
        set
        {
            energyCount = value;
            // Every assignment through the property is saved at once; Init's zero branch writes
            // the field directly, so the saved count is left as it was.
            DB.SetInt(Key_Energy_Count, energyCount);
        }
    }

    //星星宝箱.
    public List<FestivalReward> starsBox;
    public int newStarsCount;       //正在进行关卡的新星星数量（不是最终关卡胜利后的星星数量）.
    public int newStarsLevel;       //正在进行关卡的星星等级（不是最终关卡胜利后的星星等级）.

    public ChristmasActivity()
    {
        FestivalManager.Instance.LoadActivityConfig("ChristmasActivity", this);

        starsBox = FestivalManager.Instance.LoadActivityRewards("ChristmasStarsBox", new ConfigOperator(), festivalName);

        // Init must run after stages, rewards and starsBox are loaded, since the base Init sizes
        // StageStars from stages and may reset rewards.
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

    public override void Init()
    {
        // Refilling the shared energy resets the Christmas retries to MaxEnergyCount through
        // OnAddEnergy and may queue the push window; base.Init may refill already.
        energy.onAddEnergy += OnAddEnergy;
        base.Init();

        // Retries are restored only while at least one shared energy remains; otherwise the field
        // is zeroed without saving, and the stored value stays for a later Init.
        if (energy.EnergyCount > 0)
        {
            if (DB.HasKey(Key_Energy_Count))
            {
                EnergyCount = DB.GetInt(Key_Energy_Count);
            }
            else
            {
                EnergyCount = MaxEnergyCount;
            }
        }
        else
        {
            energyCount = 0;
        }
    }

    public override void RefreshActive()
    {
        if (!GameEnviroment.Instance.OpenChristmas)
        {
            IsActive = false;
            return;
        }
        // The event closes when the player has fewer stages open than openLevel or the per-player
        // countdown has run out; the level comes first, as the countdown saves the open date.
        if (LocalUser.Current.StageAvailableCount < openLevel || GetActivityCountDown().CompareTo(System.TimeSpan.Zero) <= 0)
        {
            IsActive = false;
        }
        else
        {
            IsActive = true;

            energy.RefreshEnergy();
            FestivalManager.Instance.SetCurrentActivity(FestivalType.Christmas);
        }
    }

    public override void ShowFestivalMap()
    {
        UIWindowManager.Singleton.GetUIWindow<UIChristmasMap>().ShowWindow();
    }

    /// <summary>
    /// 玩家失败一次.
    /// 能量数量减一.
    /// 能量数量为0了则清空关卡进度.
    /// </summary>
    public override void LevelFail()
    {
        // Once every rank reward is claimed, failures cost nothing. Example: with 3 retries, the
        // first two failures leave 2 and 1; the third reaches 0, spends one shared energy and
        // sends the player back to stage 1 with FinishedStageId saved as 0. Stage stars are not
        // cleared here.
        if (!IsGetAllReward())
        {
            EnergyCount--;
            if (EnergyCount <= 0)
            {
                energy.UseEnergy();
                FinishedStageId = 0;
                currentStageId = FinishedStageId + 1;

                GA_Wrapper.AddDesignEvent("christmas:christmas_reset");
                AnalyticsEvent.Custom("christmas:christmas_reset");
            }
        }
    }

    public override void AllLevelFinished()
    {
        currentStageId = 0;
    }

    public override List<GameRewards.RewardValue> GetRewardItems(int index = -1)
    {
        // index must be a valid position in rewards, or the List indexer throws.
        return rewards[index].rewardItems.Items;
    }

    public override int GetActivityEnergy()
    {
        return EnergyCount;
    }

    private void OnAddEnergy()
    {
        // Runs when the shared FestivalEnergy refills; retries are set back to MaxEnergyCount
        // rather than added to.
        EnergyCount = MaxEnergyCount;

        ActivityPush();
    }

    public void ActivityPush()
    {
        // The push window is queued only while the event is active and some rank reward is still
        // unclaimed.
        if (IsActive && !IsGetAllReward())
        {
            MapPopManager.SetPopWindowInMap(UIWindowManager.Singleton.GetUIWindow<UIChristmasPush>(), 5);

            //圣诞弹板.
            GA_Wrapper.AddDesignEvent("christmas:christmas_pop");
            AnalyticsEvent.Custom("christmas:christmas_pop");
        }
    }

    /// <summary>
    /// 获取星级宝箱.
    /// </summary>
    /// <returns></returns>
    public FestivalReward GetCurrentBox()
    {
        // Returns the first unclaimed box in list order, or null when all are claimed or the list
        // is empty.
        for (int i = 0; i < starsBox.Count; i++)
        {
            if (!starsBox[i].HadReward)
            {
                return starsBox[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 供显示用，用来判断是否有宝箱没开.
    /// </summary>
    /// <returns></returns>
    public bool IsOpenAllBox()
    {
        // An empty starsBox counts as all opened.
        for (int i = 0; i < starsBox.Count; i++)
        {
            if (!starsBox[i].HadReward)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 获取当前关卡胜利后的星星总数.
    /// </summary>
    /// <returns></returns>
    public int GetStarsCount()
    {
        int count = 0;
        // Total stars across all stages, e.g. StageStars {3, 2, 0} gives 5; StageStars is set by
        // the base Init.
        for (int i = 0; i < StageStars.Length; i++)
        {
            count += StageStars[i];
        }
        return count;
    }

    /// <summary>
    /// 当前关卡时候有满足开宝箱的条件.
    /// </summary>
    /// <returns></returns>
    public bool IsOpenBox()
    {
        // True when some unclaimed box has its rewardLevel at or below the star total. Example:
        // thresholds 10 and 20, total 15, first box claimed: box 0 is skipped as claimed and 20 >
        // 15, so false.
        for (int i = 0; i < starsBox.Count; i++)
        {
            if (starsBox[i].IsSendRewards(GetStarsCount()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取宝箱比索引.
    /// </summary>
    /// <returns></returns>
    public int GetBoxIndex()
    {
        // Same test as IsOpenBox, but returns the first matching index, or -1 when none matches.
        for (int i = 0; i < starsBox.Count; i++)
        {
            if (starsBox[i].IsSendRewards(GetStarsCount()))
            {
                return i;
            }
        }

        return -1; 
    }

    public void SendBoxReward()
    {
        // Callers must check IsOpenBox first: with no box in reach GetBoxIndex returns -1 and
        // indexing starsBox throws.
        List<GameRewards.RewardValue> rewards = starsBox[GetBoxIndex()].rewardItems.Items;
        if (rewards != null)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                // Gold goes to coins, infinite hearts start a timed free-heart period, the
                // add-colour booster with a positive TimeLimit becomes a timed item, and every
                // other item is added with its value and limit; other reward types are not
                // granted.
                if (rewards[i].Type == GameRewardType.Gold)
                {
                    PaymentManager.GetInstance().AddCoins(rewards[i].Value, true);
                }
                else if (rewards[i].Type == GameRewardType.Item)
                {
                    if (rewards[i].ItemId == PurchasedItem.Item_InfiniteHeart)
                    {
                        HeartManager.StartFreeHeart(rewards[i].TimeLimit);
                    }
                    else if (rewards[i].ItemId == PurchasedItem.ItemPreGame_AddEatColor && rewards[i].TimeLimit > 0)
                    {
                        ItemTimeLimitManager.Instance.SetItemTimeLimit(rewards[i].ItemId, rewards[i].TimeLimit);
                    }
                    else
                    {
                        GameUserItemManager.Instance.AddItem(rewards[i].ItemId, rewards[i].Value, rewards[i].TimeLimit);
                    }
                }
            }

            //获得圣诞节赠送的额外星星.
            GA_Wrapper.AddDesignEvent("christmas:bouns_star_" + (GetBoxIndex() + 1));
            // GetBoxIndex still returns the same box here because HadReward is not yet set; the
            // event suffix is the 1-based box number.
            AnalyticsEvent.Custom("christmas:bouns_star_" + (GetBoxIndex() + 1));

            // Marking the box must come last: set earlier, the GetBoxIndex calls above would move
            // to the next box or return -1.
            starsBox[GetBoxIndex()].HadReward = true;
        }
    }

    public List<GameRewards.RewardValue> GetBoxItems(int index = -1)
    {
        // index must be a valid position in starsBox.
        return starsBox[index].rewardItems.Items;
    }
}
