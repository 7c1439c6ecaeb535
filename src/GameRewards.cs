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
        // The time limit of a timed reward, 0 for none: minutes for the festival's free hearts and
        // boosters, hours for bag items (UIGift shows it with "h").
        public int TimeLimit;
    }

    public List<RewardValue> Items = new List<RewardValue>();

    /// <summary>
    /// Gives each reward: coins, pet points or bag items (timed for TimeLimit hours).
    /// </summary>
    public void Give()
    {
        foreach (RewardValue reward in Items)
        {
            if (reward.Type == GameRewardType.Gold)
            {
                PaymentManager.GetInstance().AddCoins(reward.Value, true);
            }
            else if (reward.Type == GameRewardType.PetPoint)
            {
                PetManager.Singleton.AddPetPoint(reward.Value);
            }
            else
            {
                GameUserItemManager.Instance.AddItem(reward.ItemId, reward.Value, reward.TimeLimit);
            }
        }
    }
}
