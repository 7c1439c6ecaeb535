using System;
using UnityEngine;

/// <summary>
/// The store window: on the coin tab, one row per coin pack of the payment table with its coins
/// and price; Buy pays with real money and adds the coins when paid. Close closes it.
/// </summary>
public class UIStore : UIWindow
{
    public enum StoreTab
    {
        COIN,
    }

    /// <summary>
    /// Buys the gift bag (CapsConfig.GiftBags) with real money; when paid its rewards are given,
    /// then onSuccess runs.
    /// </summary>
    public void BuyGiftBag(int id, Action onSuccess)
    {
        GiftBag bag = CapsConfig.GiftBags.Find(p => p.Id == id);
        PaymentManager.GetInstance().Purchase(bag.PayIndex, () =>
        {
            bag.Rewards.Give();
            if (onSuccess != null)
            {
                onSuccess();
            }
        });
    }

    // The tab shown when the store opens.
    public StoreTab CurTab = StoreTab.COIN;

    public void SetTab(StoreTab tab)
    {
        CurTab = tab;
    }

    public override void OnCreate()
    {
        // The rows are copies of the hidden "Pack" row, one under the other.
        GameObject template = GetChildComponent<Transform>("Pack").gameObject;
        int row = 0;
        foreach (PaymentManager.PaymentSubItem pack in PaymentManager.GetInstance().GetPaymentSubItems())
        {
            GameObject item = UIToolkits.Instantiate(template);
            item.name = "Pack" + pack.PayIndex;
            item.SetActive(true);
            item.transform.LocalPositionY(template.transform.localPosition.y - 120 * row++);
            item.transform.FindComponent<UISprite>("Icon").spriteName = "Coins" + pack.PayIndex + "_1";
            item.transform.FindComponent<UILabel>("Coins").text = "x " + pack.Coins;
            item.transform.FindComponent<UILabel>("Price").text = pack.PriceStr;
            AddChildComponentMouseClick(item.transform, "BuyBtn", () => Buy(pack));
        }
        AddChildComponentMouseClick("CloseBtn", () => mCurGameState.ClosePopUpWindow());
    }

    private void Buy(PaymentManager.PaymentSubItem pack)
    {
        PaymentManager.GetInstance().CartType = "UIStore";
        PaymentManager.GetInstance().Purchase(pack.PayIndex, () => PaymentManager.GetInstance().AddCoins(pack.Coins));
    }
}
