using System.Collections.Generic;
using kii;

/// <summary>
/// The challenge ranking: loaded from the cloud bucket "ChallengeRank" into a cache; a quit
/// challenge commits the player's result there and leaves the reward of the rank reached.
/// </summary>
public class RankManager
{
    public enum LoadingState
    {
        Idle,
        Loading,
        Failed,
    }

    public static RankManager Singleton { get; private set; }
    public static bool IsCommitingChallengeResult = false;

    public LoadingState CurLoadingState = LoadingState.Idle;
    public List<KiiObject> RankList;

    private bool m_needLoad;

    public RankManager()
    {
        Singleton = this;
    }

    public bool IsCachedDataAvailable()
    {
        return RankList != null;
    }

    /// <summary>
    /// Starts loading the ranking; it arrives on the next Update.
    /// </summary>
    public void LoadRank()
    {
        CurLoadingState = LoadingState.Loading;
        m_needLoad = true;
    }

    public void Update()
    {
        if (m_needLoad)
        {
            m_needLoad = false;
            RankList = KiiStore.Open().Bucket("ChallengeRank").Query();
            RankList.Sort((a, b) => b.Get<long>("score").CompareTo(a.Get<long>("score")));
            CurLoadingState = LoadingState.Idle;
        }
        if (IsCommitingChallengeResult)
        {
            IsCommitingChallengeResult = false;
        }
    }

    /// <summary>
    /// The challenge ends; with submitData the player's progress is committed to the ranking.
    /// </summary>
    public void QuitChallenge(bool submitData)
    {
        if (!submitData || KiiStore.Open().CurrentUser == null)
        {
            return;
        }
        IsCommitingChallengeResult = true;
        // The rank reached counts the other players with a higher score.
        string me = KiiStore.Open().CurrentUser.UserName;
        ChallengeManager.AddChallengeReward(1 + RankList.FindAll(o => o.Get<string>("user") != me && o.Get<long>("score") > ChallengeManager.CurrChallengeProgress).Count);
        KiiObject result = new KiiObject();
        result["user"] = me;
        result["score"] = (long)ChallengeManager.CurrChallengeProgress;
        KiiStore.Open().Bucket("ChallengeRank").Save(result);
        RankList = null;
    }
}
