using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The achievements (table Config/Archivement) and the totals they count. The tiers claimed of
/// each are saved as "Archivement" + its number, the pieces eaten as "EatBlocks".
/// </summary>
public class ArchivementManager
{
    public static ArchivementManager Instance;
    // The achievements are ready once made (loading waits for them).
    public static bool isInitFinished = false;

    public List<ArchivementData> ArchivementList;

    // Pieces eaten, by kind.
    private Dictionary<TBlockColor, int> m_eatBlocks = new Dictionary<TBlockColor, int>();

    // False until the first refresh: the states found then are not news.
    private bool m_refreshed;

    public ArchivementManager()
    {
        Instance = this;
        isInitFinished = true;
        ArchivementList = new ConfigOperator().ReadTable("Archivement").ToObject<List<ArchivementData>>();
        m_eatBlocks = JsonConvert.DeserializeObject<Dictionary<TBlockColor, int>>(DB.GetString("EatBlocks", "{}"));
        RefreshArchivement();
    }

    public void AddEatBlock(TBlockColor kind, int count)
    {
        int eaten;
        m_eatBlocks.TryGetValue(kind, out eaten);
        m_eatBlocks[kind] = eaten + count;
        DB.SetString("EatBlocks", JsonConvert.SerializeObject(m_eatBlocks));
        // The current mission counts the same pieces.
        if (MissionManager.Instance != null)
        {
            MissionManager.Instance.AddCount(kind.ToString(), count);
        }
    }

    private int GetCount(string countOf)
    {
        if (countOf == "Stage")
        {
            return LocalUser.Current.FinishedStageCount;
        }
        if (countOf == "Star")
        {
            return LocalUser.Current.TotalStar;
        }
        int eaten;
        m_eatBlocks.TryGetValue((TBlockColor)Enum.Parse(typeof(TBlockColor), countOf), out eaten);
        return eaten;
    }

    /// <summary>
    /// Recounts each achievement. One whose tier has just become claimable is told in a toast.
    /// </summary>
    public void RefreshArchivement()
    {
        foreach (ArchivementData data in ArchivementList)
        {
            ArchivementState oldState = data.state;
            int claimed = DB.GetInt("Archivement" + data.id.ToInt());
            data.getNum = GetCount(data.countOf);
            data.currentProgress = Math.Min(claimed, data.targets.Count - 1);
            if (claimed == data.targets.Count)
            {
                data.state = ArchivementState.Finished;
            }
            else
            {
                data.state = data.getNum >= data.targets[claimed] ? ArchivementState.CanGetReward : ArchivementState.Processing;
            }
            if (m_refreshed && oldState != ArchivementState.CanGetReward && data.state == ArchivementState.CanGetReward && InGameNoticeManager.Instance != null)
            {
                InGameNoticeManager.Instance.AddArchivement(data);
            }
        }
        m_refreshed = true;
    }

    /// <summary>
    /// Claims the reward of the achievement's current tier: coins and pet points are paid here,
    /// an item is left to the caller. False when the tier cannot be claimed.
    /// </summary>
    public bool GetArchivementReward(ArchivementID id, out GameRewards.RewardValue reward)
    {
        ArchivementData data = ArchivementList.Find(p => p.id == id);
        reward = null;
        if (data.state != ArchivementState.CanGetReward)
        {
            return false;
        }
        reward = data.rewards.Items[data.currentProgress];
        if (reward.Type == GameRewardType.Gold)
        {
            PaymentManager.GetInstance().AddCoins(reward.Value, true);
        }
        else if (reward.Type == GameRewardType.PetPoint)
        {
            PetManager.Singleton.AddPetPoint(reward.Value);
        }
        DB.SetInt("Archivement" + id.ToInt(), data.currentProgress + 1);
        RefreshArchivement();
        return true;
    }

    /// <summary>
    /// Run each frame once loading has ended; the stand-in server answers at once, so nothing
    /// waits here.
    /// </summary>
    public void Update()
    {
    }
}
