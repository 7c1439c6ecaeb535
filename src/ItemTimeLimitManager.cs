using System;

/// <summary>
/// Boosters usable for free until a saved end time ("ItemTimeLimit_" + item).
/// </summary>
public class ItemTimeLimitManager
{
    public const string Key_Item_Time_Limit = "ItemTimeLimit_";

    public static ItemTimeLimitManager Instance;

    public ItemTimeLimitManager()
    {
        Instance = this;
    }

    private DateTime GetEndTime(PurchasedItem item)
    {
        return new DateTime(DB.GetLong(Key_Item_Time_Limit + item, 0));
    }

    /// <summary>
    /// Starts the free period, or extends the running one, by minutes.
    /// </summary>
    public void SetItemTimeLimit(PurchasedItem item, int minutes)
    {
        DateTime start = IsItemLimitActive(item) ? GetEndTime(item) : GlobalVars.TimeNow;
        DB.SetLong(Key_Item_Time_Limit + item, start.AddMinutes(minutes).Ticks);
    }

    public bool IsItemLimitActive(PurchasedItem item)
    {
        return GetEndTime(item) > GlobalVars.TimeNow;
    }
}
