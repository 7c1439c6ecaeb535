using System.Collections.Generic;

/// <summary>
/// A set of rewards granted together.
/// </summary>
public class GameRewards
{
    public class RewardValue
    {
        public GameRewardType Type;
        public int Value;
        public PurchasedItem ItemId;
        // Minutes of a timed reward; 0 for none.
        public int TimeLimit;
    }

    public List<RewardValue> Items = new List<RewardValue>();
}
