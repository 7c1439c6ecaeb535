using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The collection event, set by Resources/Config/Collection. CollectColor[0] is the colour that
/// the festive pieces are drawn in.
/// </summary>
public class CollectionManager
{
    public static CollectionManager Instance;

    public List<TBlockColor> CollectColor = new List<TBlockColor>();
    // Pieces to collect for the event's reward.
    public int RewardNeedCount;

    // The count before its last change.
    private int m_countBefore;

    public CollectionManager()
    {
        Instance = this;
        JsonConvert.PopulateObject((Resources.Load("Config/Collection") as TextAsset).text, this);
        m_countBefore = CollectCount;
    }

    /// <summary>
    /// Pieces collected so far (saved).
    /// </summary>
    public int CollectCount
    {
        get { return DB.GetInt("CollectCount"); }
        set
        {
            m_countBefore = CollectCount;
            DB.SetInt("CollectCount", value);
        }
    }

    public int GetRewardNeedCount()
    {
        return RewardNeedCount;
    }

    /// <summary>
    /// The share of the reward's pieces collected (at most 1); before: the share before the
    /// count's last change.
    /// </summary>
    public float GetCollectProcess(bool before)
    {
        return Math.Min(1f, (float)(before ? m_countBefore : CollectCount) / RewardNeedCount);
    }

    /// <summary>
    /// The sprite of the collected piece.
    /// </summary>
    public string GetCollectionIcon()
    {
        return "Item" + (int)CollectColor[0];
    }
}
