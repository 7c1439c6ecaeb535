/*
 * Shows the configured gift bag with Id 3, including up to three reward items, its prices and a
 * sale ratio. OnCreate binds the labels and buttons once, and OnShow reads the bag from CapsConfig
 * each time the window appears. The OK button buys the bag through the store window; both the
 * purchase callback and the close button close the popup.
 */
using System.Linq;
using UnityEngine;

public class UIGiftBag : UIWindow
{
    private UILabel m_priceOld;
    private UILabel m_priceNow;
    private UILabel m_price;
    

    public UIGiftBag() { }
    public override void OnCreate()
    {
        base.OnCreate();
        m_priceOld = this.GetChildComponent<UILabel>("PriceOld");
        m_priceNow = this.GetChildComponent<UILabel>("PriceNow");
        m_price = this.GetChildComponent<UILabel>("PriceTxt");
        AddChildComponentMouseClick("OKBtn", () =>
        {
                // After the purchase, the close runs through a 0.01-second timer rather than
                // directly inside the store's callback.
                UIWindowManager.Singleton.GetUIWindow<UIStore>().BuyGiftBag(3, () =>
                {
                    Timer.AddDelayFunc(0.01f, () => { LoginState.Instance.ClosePopUpWindow(true, false); });
                });
        });

        AddChildComponentMouseClick("CloseBtn", () =>
        {
            LoginState.Instance.ClosePopUpWindow(true, false);
        });
    }

    public override void OnShow()
    {
        base.OnShow();
        var groupBag = CapsConfig.GiftBags.FirstOrDefault(p => p.Id == 3);
        var itemNode = this.GetChildComponent<Transform>("ItemTrans");
        // Three slots are filled from the first three rewards in order; slots without a reward are
        // hidden.
        for (int j = 0; j < 3; j++)
        {
            Transform item = UIToolkits.FindComponent<Transform>(itemNode, "Item" + (j + 1));
            if (groupBag.Rewards.Items.Count > j)
            {
                item.gameObject.SetActive(true);
                var rewardItemIcon = UIToolkits.FindComponent<UISprite>(item, "ItemImg");
                rewardItemIcon.spriteName = groupBag.Rewards.Items[j].ItemId.ToString();
                var limited = UIToolkits.FindComponent<Transform>(item, "TimeLimited");
                UILabel itemNum = item.FindChild<UILabel>("ItemNum");
                limited.gameObject.SetActive(groupBag.Rewards.Items[j].TimeLimit > 0);
                itemNum.text = groupBag.Rewards.Items[j].Value.ToString();
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        m_priceOld.text = string.Format(Localization.Get("PriceFormat"), groupBag.Price);
        m_priceNow.text = string.Format(Localization.Get("PriceFormat"), groupBag.PayPrice);
        // Shows the ratio of Price to PayPrice as a whole percentage; for example, Price 10 and
        // PayPrice 5 give 2, shown as 200 percent.
        GetChildComponent<UILabel>("SaleTxt1").text = (groupBag.Price / groupBag.PayPrice).ToString("P0");
        m_price.text = string.Format(Localization.Get("PriceFormat"), groupBag.PayPrice);
    }
}
