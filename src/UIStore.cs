using System;

/// <summary>
/// The store window.
/// </summary>
public class UIStore : UIWindow
{
    public enum StoreTab
    {
        COIN,
    }

    /// <summary>
    /// Buys the gift bag (CapsConfig.GiftBags) with real money; when paid its rewards are given,
    /// then onSuccess runs.
    /// </summary>
    public void BuyGiftBag(int id, Action onSuccess)
    {
        GiftBag bag = CapsConfig.GiftBags.Find(p => p.Id == id);
        PaymentManager.GetInstance().Purchase(bag.PayIndex, () =>
        {
            bag.Rewards.Give();
            if (onSuccess != null)
            {
                onSuccess();
            }
        });
    }

    // The tab shown when the store opens.
    public StoreTab CurTab = StoreTab.COIN;

    public void SetTab(StoreTab tab)
    {
        CurTab = tab;
    }
}
