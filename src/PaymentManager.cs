using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's coins and purchases. Real-money products (table Config/PaymentItems, by their
/// pay index) are bought through the app store's billing.
/// </summary>
public class PaymentManager
{
    /// <summary>
    /// A product of the store.
    /// </summary>
    public class PaymentSubItem
    {
        public int PayIndex;
        public string ProductId;
        public float Price;
        // The coins the pack gives when bought in the store.
        public int Coins;

        // The price as the store shows it.
        public string PriceStr
        {
            get { return string.Format(Localization.Get("PriceFormat"), Price); }
        }
    }

    private static PaymentManager m_instance;

    // Money spent and purchases made, saved as "PurchaseInTotal" and "PurchaseCount".
    public static float PurchaseInTotal;
    public static int PurchaseCount;

    private List<PaymentSubItem> m_subItems = new ConfigOperator().ReadTable("PaymentItems").ToObject<List<PaymentSubItem>>();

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
    /// The store's products, in the table's order.
    /// </summary>
    public List<PaymentSubItem> GetPaymentSubItems()
    {
        return m_subItems;
    }

    /// <summary>
    /// The store's product at the pay index; null when the store has none.
    /// </summary>
    public PaymentSubItem GetPaymentSubItem(int payIndex)
    {
        return m_subItems.FirstOrDefault(p => p.PayIndex == payIndex);
    }

    /// <summary>
    /// Buys the product at the pay index with real money; onPaid runs only when the store says
    /// it was paid.
    /// </summary>
    public void Purchase(int payIndex, Action onPaid)
    {
        PaymentSubItem product = GetPaymentSubItem(payIndex);
        billing.Billing.Purchase(product.ProductId, paid =>
        {
            if (!paid)
            {
                return;
            }
            PurchaseInTotal += product.Price;
            PurchaseCount++;
            DB.SetFloat("PurchaseInTotal", PurchaseInTotal);
            DB.SetInt("PurchaseCount", PurchaseCount);
            onPaid();
        });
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

    /// <summary>
    /// Start-up of the billing; the billing stand-in needs no set-up.
    /// </summary>
    public void Init()
    {
    }
}
