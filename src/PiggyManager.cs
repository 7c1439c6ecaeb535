/// <summary>
/// The piggy bank: coins saved up over the levels.
/// </summary>
public class PiggyManager
{
    public static PiggyManager Instance { get; private set; }

    public PiggyManager()
    {
        Instance = this;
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
}
