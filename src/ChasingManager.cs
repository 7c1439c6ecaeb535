using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The chase: once a box is got, a key waits at a stage ahead and must be reached before its
/// countdown ends. Passing the key stage gets the key (reward due); the countdown running out
/// fails the chase. The state, key stage and key start time are saved.
/// </summary>
public class ChasingManager
{
    public enum ChasingState
    {
        UnStart,        // not started
        StartChasing,   // started, no box yet
        GetBox,         // box got, key countdown running
        GetKey,         // key got, reward due
        Finish,         // reward claimed
        Fail,           // key countdown ran out
    }

    public const string Key_State = "Chasing_State";
    public const string Key_Had_Box = "Chasing_Had_Box";
    public const string Key_Key_Stage = "Chasing_Key_Stage";
    public const string Key_Key_Time = "Chasing_Key_Time";

    public static ChasingManager Instance;

    // Set when the map has to play the box or key creation once.
    public bool showBoxCreate;
    public bool showKeyCreate;

    private int m_openLevel;
    private int m_keyMinutes;
    private int m_keyStages;
    private JToken m_rewards;

    public ChasingManager()
    {
        Instance = this;
        JToken config = new ConfigOperator().ReadTable("Chasing");
        m_openLevel = (int)config["openLevel"];
        m_keyMinutes = (int)config["keyMinutes"];
        m_keyStages = (int)config["keyStages"];
        m_rewards = config["rewards"];
    }

    public bool IsActive
    {
        get { return LocalUser.Current.StageAvailableCount >= m_openLevel; }
    }

    public bool IsHadBox
    {
        get { return DB.GetInt(Key_Had_Box) > 0; }
    }

    public ChasingState State
    {
        get
        {
            ChasingState state = (ChasingState)DB.GetInt(Key_State);
            // The chase starts at the open level: the box waits at the player's next stage (kept as
            // the key stage until the box is got).
            if (state == ChasingState.UnStart && IsActive)
            {
                DB.SetInt(Key_Key_Stage, LocalUser.Current.StageAvailableCount);
                showBoxCreate = true;
                State = state = ChasingState.StartChasing;
            }
            // Passing the box stage gets the box: the key waits keyStages ahead for keyMinutes.
            if (state == ChasingState.StartChasing && LocalUser.Current.StageAvailableCount > GetKeyStageId())
            {
                DB.SetInt(Key_Had_Box, 1);
                DB.SetInt(Key_Key_Stage, LocalUser.Current.StageAvailableCount + m_keyStages);
                DB.SetLong(Key_Key_Time, GlobalVars.TimeNow.Ticks);
                showKeyCreate = true;
                State = state = ChasingState.GetBox;
            }
            if (state == ChasingState.GetBox)
            {
                if (LocalUser.Current.StageAvailableCount > GetKeyStageId())
                {
                    State = ChasingState.GetKey;
                }
                else if (GetKeyActiveCountDown() <= TimeSpan.Zero)
                {
                    State = ChasingState.Fail;
                }
                return (ChasingState)DB.GetInt(Key_State);
            }
            return state;
        }
        set
        {
            DB.SetInt(Key_State, (int)value);
        }
    }

    public int GetKeyStageId()
    {
        return DB.GetInt(Key_Key_Stage);
    }

    /// <summary>
    /// Time left to reach the key stage; zero once it has run out.
    /// </summary>
    public TimeSpan GetKeyActiveCountDown()
    {
        DateTime end = new DateTime(DB.GetLong(Key_Key_Time, 0)).AddMinutes(m_keyMinutes);
        return end > GlobalVars.TimeNow ? end - GlobalVars.TimeNow : TimeSpan.Zero;
    }

    public List<GameRewards.RewardValue> GetRewardItems()
    {
        return m_rewards.ToObject<List<GameRewards.RewardValue>>();
    }

    /// <summary>
    /// Grants the rewards and finishes the chase.
    /// </summary>
    public void SendRewards(List<GameRewards.RewardValue> rewards)
    {
        foreach (GameRewards.RewardValue reward in rewards)
        {
            if (reward.Type == GameRewardType.Gold)
            {
                PaymentManager.GetInstance().AddCoins(reward.Value, true);
            }
            else if (reward.ItemId == PurchasedItem.Item_InfiniteHeart)
            {
                HeartManager.StartFreeHeart(reward.TimeLimit);
            }
            else if (reward.ItemId == PurchasedItem.ItemPreGame_AddEatColor && reward.TimeLimit > 0)
            {
                ItemTimeLimitManager.Instance.SetItemTimeLimit(reward.ItemId, reward.TimeLimit);
            }
            else
            {
                GameUserItemManager.Instance.AddItem(reward.ItemId, reward.Value, reward.TimeLimit);
            }
        }
        State = ChasingState.Finish;
    }
}
