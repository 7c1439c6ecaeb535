/// <summary>
/// The items of the bag and the store; a name is also the item's sprite name.
/// </summary>
public enum PurchasedItem
{
    None,
    Item_InfiniteHeart,
    ItemPreGame_PlusStep,
    ItemPreGame_AddEatColor,
    ItemPreGame_AddBomb,
    ItemPreGame_UnlockLevel,
    // 21: UINoMoreHearts reads the one-heart item's price as GameItems[21].
    Item_AddOneHeart = 21,
    Item_Hearts,
    Item_PetPosition1,
    Item_PetPosition2,
}
