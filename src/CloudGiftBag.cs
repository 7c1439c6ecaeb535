using UnityEngine;

/// <summary>
/// A gift bag offered in the UIGift pop-up (table Config/CloudGiftBags). PayIndex -1 is the ad
/// bag, earned by watching Sale videos; another bag is bought with the product at PayIndex, at
/// Price (OriginalPrice before the sale of Sale, a fraction).
/// </summary>
public class CloudGiftBag
{
    public int PayIndex;
    public string GiftName;
    public float Sale;
    public float Price;
    public float OriginalPrice;
    // The downloaded background; null shows the default one.
    public Texture img;
    // Where the bag pops up; None: anywhere.
    public GiftBagManager.PopPos Pos;
    public GameRewards Rewards;
}
