/// <summary>
/// The player's saved state.
/// </summary>
public class LocalUser
{
    public static LocalUser Current = new LocalUser();

    private int m_coins;

    public int Coins
    {
        get { return m_coins; }
        set
        {
            m_coins = value;
            DB.SetInt("Coins", value);
        }
    }
}
