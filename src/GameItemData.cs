/// <summary>
/// An item's config: its price in coins and the stage after which it can be used.
/// </summary>
public class GameItemData
{
    public PurchasedItem Item;
    public int Price;
    public int UnLockStage;
    // The bag's Use button is offered for it.
    public bool UseInBag;
}
