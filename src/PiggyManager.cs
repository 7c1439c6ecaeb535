using System.Collections.Generic;

/// <summary>
/// The piggy bank: coins saved up over the levels. The more it holds, the more breaking it costs:
/// free below 500 coins, then the levels 1, 2 and 3 from 500, 1000 and 1500; it is full at 2000.
/// </summary>
public class PiggyManager
{
    private const int FullCoin = 2000;
    private const int LevelCoin = 500;

    public static PiggyManager Instance { get; private set; }

    // The items that come out with the coins, by piggy type, and the coins a level puts in
    // (table Config/PiggyRewards).
    private Dictionary<PiggyType, Dictionary<PurchasedItem, int>> m_rewards;
    private int m_fillCoin;

    public PiggyManager()
    {
        Instance = this;
        Newtonsoft.Json.Linq.JToken table = new ConfigOperator().ReadTable("PiggyRewards");
        m_rewards = table["Rewards"].ToObject<Dictionary<PiggyType, Dictionary<PurchasedItem, int>>>();
        m_fillCoin = table["FillCoin"].ToObject<int>();
    }

    public int CurrCoin
    {
        get { return DB.GetInt("PiggyCoin"); }
        set { DB.SetInt("PiggyCoin", value); }
    }

    /// <summary>
    /// Empties the piggy.
    /// </summary>
    public void ClearPiggy()
    {
        CurrCoin = 0;
    }

    /// <summary>
    /// A level's coins go into the piggy, no more than fill it; returns the coins put in.
    /// </summary>
    public int FillPiggy()
    {
        int coin = System.Math.Min(m_fillCoin, FullCoin - CurrCoin);
        CurrCoin += coin;
        return coin;
    }

    public PiggyType CurrType
    {
        get { return (PiggyType)System.Math.Min(CurrCoin / LevelCoin, (int)PiggyType.Level3); }
    }

    public bool IsPiggyFull()
    {
        return CurrCoin >= FullCoin;
    }

    public Dictionary<PurchasedItem, int> GetRewardItem()
    {
        return m_rewards[CurrType];
    }

    /// <summary>
    /// The piggy bought open: its coins and items are given and it is empty again.
    /// </summary>
    public void OpenPiggy()
    {
        OpenFreePiggy();
    }

    /// <summary>
    /// The piggy broken: its coins and items are given and it is empty again.
    /// </summary>
    public void OpenFreePiggy()
    {
        PaymentManager.GetInstance().AddCoins(CurrCoin, true);
        foreach (KeyValuePair<PurchasedItem, int> item in GetRewardItem())
        {
            GameUserItemManager.Instance.AddItem(item.Key, item.Value);
        }
        ClearPiggy();
    }

    // The piggy opens at this stage.
    private const int OpenStage = 10;

    // Levels finished with a full piggy, counted by the retry window.
    public int FinishLevelTimes;

    public bool IsPiggyOpen
    {
        get { return LocalUser.Current.StageAvailableCount > OpenStage; }
    }

    /// <summary>
    /// True when the piggy opens at the stage.
    /// </summary>
    public bool GetOpenState(int stage)
    {
        return stage == OpenStage;
    }
}
