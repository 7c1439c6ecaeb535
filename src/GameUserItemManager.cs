/// <summary>
/// The player's bag: the count of each item, saved as "Item_" + item.
/// </summary>
public class GameUserItemManager
{
    public static GameUserItemManager Instance;

    // Where items are being got or used, for the analytics events.
    public static string ItemEvent;

    public GameUserItemManager()
    {
        Instance = this;
    }

    public int GetItemCount(PurchasedItem item)
    {
        return DB.GetInt("Item_" + item);
    }

    public void AddItem(PurchasedItem item, int count, int timeLimit = 0)
    {
        DB.SetInt("Item_" + item, DB.GetInt("Item_" + item) + count);
    }

    /// <summary>
    /// Takes the items from the bag; false (and nothing taken) when there are fewer.
    /// </summary>
    public bool UseItem(PurchasedItem item, int count)
    {
        if (GetItemCount(item) < count)
        {
            return false;
        }
        DB.SetInt("Item_" + item, GetItemCount(item) - count);
        return true;
    }
}
