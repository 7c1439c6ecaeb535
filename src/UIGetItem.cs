/// <summary>
/// The window that sells GlobalVars.UsingItem: one for its coin price, or the coin store when
/// the coins are short.
/// </summary>
public class UIGetItem : UIWindow
{
    public override void OnCreate()
    {
        // Wires the buy and close buttons once, when the window is created.
        AddChildComponentMouseClick("BuyBtn", OnBuy);
        AddChildComponentMouseClick("CloseBtn", () => BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow());
    }

    public override void OnShow()
    {
        // The name key is "ItemName" plus the item's number; item 3 reads "ItemName3".
        GetChildComponent<UILabel>("ItemName").text = Localization.Get("ItemName" + (int)GlobalVars.UsingItem);
        GetChildComponent<UILabel>("Price").text = CapsConfig.GetItemPrice(GlobalVars.UsingItem).ToString();
    }

    private void OnBuy()
    {
        // The item is added and the window closed only when the coins were taken; otherwise the
        // coin store opens from the current state, the game state during a level and the login
        // state elsewhere.
        if (PaymentManager.GetInstance().ConsumeCoins(CapsConfig.GetItemPrice(GlobalVars.UsingItem)))
        {
            GameUserItemManager.Instance.AddItem(GlobalVars.UsingItem, 1);
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        }
        else if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Game)
        {
            GameState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN);
        }
        else
        {
            LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN);
        }
    }
}
