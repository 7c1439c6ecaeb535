/// <summary>
/// The level-end (win) window.
/// </summary>
public class UIGameEnd : UIWindow
{
    /// <summary>
    /// Coins asked to play on with more steps: the price of the plus-step item.
    /// </summary>
    public int CalcItemPrice()
    {
        return CapsConfig.GetItemPrice(PurchasedItem.ItemPreGame_PlusStep);
    }
}
