/// <summary>
/// The player's coins and purchases.
/// </summary>
public class PaymentManager
{
    private static PaymentManager m_instance;

    // Where coins are being spent, for the analytics events.
    public static string CoinsEvent;

    // The window whose purchase is under way.
    public string CartType;

    public static PaymentManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new PaymentManager();
        }
        return m_instance;
    }

    /// <summary>
    /// bGift: the coins are given (a reward), not bought.
    /// </summary>
    public void AddCoins(int amount, bool bGift = false)
    {
        LocalUser.Current.Coins += amount;
    }

    /// <summary>
    /// Takes the coins; false (and nothing taken) when the player has fewer.
    /// </summary>
    public bool ConsumeCoins(int amount)
    {
        if (LocalUser.Current.Coins < amount)
        {
            return false;
        }
        LocalUser.Current.Coins -= amount;
        return true;
    }
}
