using System;
using System.Collections.Generic;

/// <summary>
/// The daily challenge: how far the player has come in it, whether it is open, and the reward
/// levels that can be claimed today.
/// </summary>
public class ChallengeManager
{
    // The challenge stage reached (the runner's flag in UIPassOthers).
    public static int CurrChallengeProgress;
    // 1 once the challenge mode is open to the player.
    public static int HasOpenChallenge;
    // The rewards to claim: per reward level, how many runs earned it (saved).
    public static int[] CanGetChallengeRewardLevelToday = new int[5];
    // The rewards of each level (table Config/ChallengeRewards).
    public static List<GameRewards> ChallengeRewards = new ConfigOperator().ReadTable("ChallengeRewards").ToObject<List<GameRewards>>();

    /// <summary>
    /// A run that ended at the rank leaves the reward of its level to claim: level 0 for rank 1,
    /// and so on, the last level for every rank below.
    /// </summary>
    public static void AddChallengeReward(int rank)
    {
        CanGetChallengeRewardLevelToday[Math.Min(rank, CanGetChallengeRewardLevelToday.Length) - 1]++;
        DB.SetIntArray("CanGetChallengeRewardLevelToday", CanGetChallengeRewardLevelToday);
    }

    /// <summary>
    /// True when a reward level of today's challenge is still to be claimed.
    /// </summary>
    public static bool CanGetChallengeReward()
    {
        return System.Array.Exists(CanGetChallengeRewardLevelToday, level => level > 0);
    }

    /// <summary>
    /// True when the challenge is open and the player has not started it today.
    /// </summary>
    public static bool HasChallengeToday()
    {
        return HasOpenChallenge == 1 && LocalUser.Current.LastClickChallengeStartDay != GlobalVars.TimeNow.DayOfYear;
    }
}
