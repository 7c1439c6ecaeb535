/// <summary>
/// A gift bag of the store (table Config/GiftBags): its rewards, bought with the product at
/// PayIndex; Price is the old price and PayPrice the one paid.
/// </summary>
public class GiftBag
{
    public int Id;
    public string Name;
    public float Price;
    public float PayPrice;
    public int PayIndex;
    public GameRewards Rewards;
}
