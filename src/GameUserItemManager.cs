using System;
using System.Collections.Generic;

/// <summary>
/// The player's bag: the count of each item, saved as "Item_" + item. Items given for some hours
/// are counted apart ("TimeItem_" + item) until their end ("TimeItemEnd_" + item), when they go.
/// </summary>
public class GameUserItemManager
{
    public enum UserItemType
    {
        Normal,
        Time,
    }

    /// <summary>
    /// An entry of the bag.
    /// </summary>
    public class GameUserItem
    {
        public PurchasedItem Item;
        public int Count;
        public UserItemType Type;
        // DateTime.MinValue: the item does not end.
        public DateTime EndTime = DateTime.MinValue;

        public TimeSpan LeftTime
        {
            get { return EndTime - GlobalVars.TimeNow; }
        }

        public GameItemData ItemData
        {
            get { return CapsConfig.GameItems[(int)Item]; }
        }
    }

    public static GameUserItemManager Instance;

    // Runs with the timed items that have just ended.
    public event Action<List<GameUserItem>> OnItemTimeOut;

    // Where items are being got or used, for the analytics events.
    public static string ItemEvent;

    public GameUserItemManager()
    {
        Instance = this;
    }

    public int GetItemCount(PurchasedItem item)
    {
        return DB.GetInt("Item_" + item) + GetTimeItemCount(item);
    }

    private int GetTimeItemCount(PurchasedItem item)
    {
        return GetTimeItemEnd(item) > GlobalVars.TimeNow ? DB.GetInt("TimeItem_" + item) : 0;
    }

    private DateTime GetTimeItemEnd(PurchasedItem item)
    {
        return new DateTime(DB.GetLong("TimeItemEnd_" + item, DateTime.MinValue.Ticks));
    }

    /// <summary>
    /// timeLimit: the hours the items last (0: for good); more timed items extend the end.
    /// </summary>
    public void AddItem(PurchasedItem item, int count, int timeLimit = 0)
    {
        // Unlimited hearts for some hours are a free-heart period, as the festival rewards give them.
        if (item == PurchasedItem.Item_InfiniteHeart && timeLimit > 0)
        {
            HeartManager.StartFreeHeart(timeLimit * 60);
            return;
        }
        if (timeLimit <= 0)
        {
            DB.SetInt("Item_" + item, DB.GetInt("Item_" + item) + count);
            return;
        }
        DateTime end = GetTimeItemEnd(item);
        int timeCount = GetTimeItemCount(item);
        if (end < GlobalVars.TimeNow)
        {
            end = GlobalVars.TimeNow;
        }
        DB.SetInt("TimeItem_" + item, timeCount + count);
        DB.SetLong("TimeItemEnd_" + item, end.AddHours(timeLimit).Ticks);
    }

    /// <summary>
    /// The bag's entry for the item, with a count of 0 when the player has none.
    /// </summary>
    public GameUserItem GetItem(PurchasedItem item)
    {
        return new GameUserItem { Item = item, Count = GetItemCount(item) };
    }

    /// <summary>
    /// The items held, an entry for those held for good and one for the timed ones.
    /// </summary>
    public List<GameUserItem> GetBagItems()
    {
        List<GameUserItem> items = new List<GameUserItem>();
        foreach (PurchasedItem item in Enum.GetValues(typeof(PurchasedItem)))
        {
            if (DB.GetInt("Item_" + item) > 0)
            {
                items.Add(new GameUserItem { Item = item, Count = DB.GetInt("Item_" + item) });
            }
            if (GetTimeItemCount(item) > 0)
            {
                items.Add(new GameUserItem { Item = item, Count = GetTimeItemCount(item), Type = UserItemType.Time, EndTime = GetTimeItemEnd(item) });
            }
        }
        return items;
    }

    /// <summary>
    /// Takes away the timed items whose end has come and tells OnItemTimeOut.
    /// </summary>
    public void Update()
    {
        List<GameUserItem> ended = new List<GameUserItem>();
        foreach (PurchasedItem item in Enum.GetValues(typeof(PurchasedItem)))
        {
            if (DB.GetInt("TimeItem_" + item) > 0 && GetTimeItemEnd(item) <= GlobalVars.TimeNow)
            {
                ended.Add(new GameUserItem { Item = item, Count = DB.GetInt("TimeItem_" + item), Type = UserItemType.Time, EndTime = GetTimeItemEnd(item) });
                DB.SetInt("TimeItem_" + item, 0);
            }
        }
        if (ended.Count > 0 && OnItemTimeOut != null)
        {
            OnItemTimeOut(ended);
        }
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
        // The timed ones go first, as they would be lost.
        int fromTime = Math.Min(count, GetTimeItemCount(item));
        if (fromTime > 0)
        {
            DB.SetInt("TimeItem_" + item, GetTimeItemCount(item) - fromTime);
        }
        DB.SetInt("Item_" + item, DB.GetInt("Item_" + item) - (count - fromTime));
        if (Match3Application.Singleton != null)
        {
            Match3Application.Singleton.SubmitUseItemData(item.ToString());
        }
        return true;
    }

    /// <summary>
    /// The items a pet lends for one challenge ("PetItem_" + item) go when it ends.
    /// </summary>
    public void ClearTemporaryPetItem()
    {
        foreach (PurchasedItem item in Enum.GetValues(typeof(PurchasedItem)))
        {
            DB.DeleteKey("PetItem_" + item);
        }
    }
}
