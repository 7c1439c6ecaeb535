using System;

/// <summary>
/// The subscription: until it expires, the pre-game item RewardStageItem is free on every stage.
/// </summary>
public class SubscribeManager
{
    public static SubscribeManager Instance;

    public PurchasedItem RewardStageItem = PurchasedItem.ItemPreGame_AddBomb;

    // End of the paid period in ticks; 0 when never subscribed.
    private long m_expireTick;

    public SubscribeManager()
    {
        Instance = this;
        m_expireTick = DB.GetLong("SubscribeExpireTick");
    }

    public bool IsRewardItem()
    {
        return DateTime.Now.Ticks < m_expireTick;
    }
}
