/*
 * A popup that unlocks a pet position for either gold or pet points. BuyPosition picks the
 * purchase item for the slot index and opens the popup. OnShow then prices it, with the pet point
 * cost at half the gold price, and enables the pet point button only when the balance covers that
 * cost. Either purchase unlocks the position, uploads the user data, closes the popup and
 * refreshes the challenge list's pet positions. If the coins are not enough, the coin store opens
 * instead.
 */
using UnityEngine;

public class UIBuyPetPosition : UIWindow
{
    /// <summary>
    /// Gold price of m_item. It is set in OnShow, so BuyPosition must run before the popup shows.
    /// </summary>
    private int m_price = 0;
    private int m_petPoint = 0;
    private NumberDrawer m_needGoldNum;
    private NumberDrawer m_needPetPoint;
    private PurchasedItem m_item;
    public UIBuyPetPosition()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_needGoldNum = GetChildComponent<NumberDrawer>("PositionGoldNum");
        m_needPetPoint = GetChildComponent<NumberDrawer>("PositionPetPointNum");
        AddChildComponentMouseClick("CancelPositionBtn", () => { LoginState.Instance.ClosePopUpWindow(true); });
        AddChildComponentMouseClick("BuyPositionGoldBtn", OnBuyPositionGold);
        // The pet point balance is not checked here. The handler depends on OnShow having disabled
        // the button when the balance is too low.
        AddChildComponentMouseClick("BuyPositionPetPointBtn", () =>
        {
            AudioController.Play("Button");
            if (GameEnviroment.Instance.EnableGA)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Pet:" + m_item.ToString() + "_PetPoint", null);
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "PetPoint", m_petPoint, "Pet", m_item.ToString(), null);
            }
            PetManager.Singleton.UsePetPoint(m_petPoint);
            PetManager.Singleton.UnlockPetPosition();
            CloudLoginManager.Instance.UploadUserData();
            LoginState.Instance.ClosePopUpWindow(true);
            UIWindowManager.Singleton.GetUIWindow<UIChallengeList>().RefreshPetPosition();
        });
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            // Wide screens show the popup at 80% scale.
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

    }

    public void BuyPosition(int index)
    {
        // Any index other than 1 or 2 leaves the item as None.
        m_item = PurchasedItem.None;
        if (index == 1)
        {
            m_item = PurchasedItem.Item_PetPosition1;
        }
        if (index == 2)
        {
            m_item = PurchasedItem.Item_PetPosition2;
        }
        LoginState.Instance.PopUpWindow(this);
    }

    public override void OnShow()
    {
        base.OnShow();
        m_price = CapsConfig.GetItemPrice(m_item);
        // Integer division: a price of 100 costs 50 pet points, and a price of 25 costs 12.
        m_petPoint = m_price / 2;
        m_needGoldNum.SetNumberRapid(m_price);
        m_needPetPoint.SetNumberRapid(m_petPoint);
        // Enabling compares the balance against the pet point cost that a buy spends.
        if (LocalUser.Current.PetPoint < m_petPoint)
        {
            GetChildComponent<UIButton>("BuyPositionPetPointBtn").isEnabled = false;
        }
        else
        {
            GetChildComponent<UIButton>("BuyPositionPetPointBtn").isEnabled = true;
        }
    }
    public override void OnHide()
    {
        base.OnHide();
    }

    private void OnBuyPositionGold()
    {
        // ConsumeCoins returning true is the only path that unlocks the position.
        if (PaymentManager.GetInstance().ConsumeCoins(m_price))
        {
            AudioController.Play("Purchase");
            if (GameEnviroment.Instance.EnableGA)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Pet:" + m_item.ToString() + "_Gold", null);
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coins", m_price, "Pet", m_item.ToString(), null);
            }
            PetManager.Singleton.UnlockPetPosition();
            CloudLoginManager.Instance.UploadUserData();
            LoginState.Instance.ClosePopUpWindow(true);
            UIWindowManager.Singleton.GetUIWindow<UIChallengeList>().RefreshPetPosition();
        }
        else
        {
            AudioController.Play("Button");
            // On too few coins, the store opens on the coin tab with the cart tagged
            // "UIChallenge".
            PaymentManager.GetInstance().CartType = "UIChallenge";
            LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN, true);
        }
    }
}
