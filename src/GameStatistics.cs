using System.Collections.Generic;

/// <summary>
/// The player's play statistics, kept per stage.
/// </summary>
public class GameStatistics
{
    private Dictionary<int, StageStatistics> m_stages = new Dictionary<int, StageStatistics>();

    // Times the player ran out of hearts while owning a heart item, or with coins enough for one.
    public int NoHeartWithItemCount;
    public int NoHeartWithCoinsCount;

    /// <summary>
    /// The statistics of the selected stage (GlobalVars.CurStageNum).
    /// </summary>
    public StageStatistics GetStageStatistics()
    {
        StageStatistics stage;
        if (!m_stages.TryGetValue(GlobalVars.CurStageNum, out stage))
        {
            stage = new StageStatistics();
            m_stages[GlobalVars.CurStageNum] = stage;
        }
        return stage;
    }

    // Hearts ran out while the player had coins or a heart item, and how often these were then
    // not used; levels failed three times with an item or coins at hand, and how often the
    // plus-step item or coins were then used.
    public int DontUseGoldWhenNoHeart;
    public int DontUseHeartItemWhenNoHeart;
    public int Failed3TimesWithItemCount;
    public int UseAddStepItemAfterFail3Times;
    public int Failed3TimesWithGoldCount;
    public int UseGoldAfterFail3Times;
    // Uses of each item, by its PurchasedItem number.
    public int[] UsedItems;

    /// <summary>
    /// After loading: every item has its use count.
    /// </summary>
    public void Init()
    {
        int count = 0;
        foreach (int item in System.Enum.GetValues(typeof(PurchasedItem)))
        {
            count = System.Math.Max(count, item + 1);
        }
        int[] used = new int[count];
        if (UsedItems != null)
        {
            System.Array.Copy(UsedItems, used, System.Math.Min(UsedItems.Length, count));
        }
        UsedItems = used;
    }

    public void Save()
    {
        DB.SetString("GameStatistics", Newtonsoft.Json.JsonConvert.SerializeObject(this));
    }
}
