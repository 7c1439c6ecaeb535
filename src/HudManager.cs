using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The top bar over the map and the levels: its items (the main menu, coins, pet points ...) and
/// the icons that fly into it.
/// </summary>
public class HudManager
{
    public static HudManager Instance;

    private GameObject m_hud;

    public HudManager()
    {
        Instance = this;
        // The bar is the UIHud that the application's EnterLoading placed, made here when the
        // map was not entered that way.
        m_hud = GameObject.Find("UIHud");
        if (m_hud == null)
        {
            m_hud = UnityEngine.Object.Instantiate(Resources.Load("UIPerfab/UIHud")) as GameObject;
            m_hud.name = "UIHud";
            m_hud.transform.parent = UIWindowManager.Singleton.UIAnchorObject[(int)UIWindowManager.Anchor.Center].transform;
        }
        Transform menu = m_hud.transform.Find("MainMenu");
        UIToolkits.AddChildComponentMouseClick(menu, "MainBtn", OnMainBtn);
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/SettingBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UISetting>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/ArchivementBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIArchivement>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/StoreBtn", OnStoreBtn);
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/ChallengeBtn", () => LoginState.Instance.PopChallengeListUI());
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/QuitBtn", OnQuitClicked);
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/BagBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIBaggage>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/PiggyBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIPiggyBreak>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/GiftBagBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIGiftBag>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/FacebookBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIFacebookPop>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/SocialBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIFacebookConnect>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/FriendsBtn", () =>
        {
            SetExtend(false);
            UIWindowManager.Singleton.GetUIWindow<UIAddFriend>().ShowAddFriendUI();
        });
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/RecommendBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIAddFriendRecommend>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/ChasingBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIChasingInfo>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/AreaBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIBlockerSelector>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/AdsCoinsBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIAdsGetCoins>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/PiggyClearBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIPiggyClear>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/HeartFullBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIHeartFull>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/PayTypeBtn", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UIPayType>()));
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/GiftTimeBtn", () =>
        {
            // The timed coin bag runs a day from its first offer, until the saved "TimeBagExpireDate";
            // after that it is gone.
            if (DB.GetLong("TimeBagExpireDate") == 0)
            {
                DB.SetLong("TimeBagExpireDate", GlobalVars.TimeNow.AddDays(1).Ticks);
                DB.Save();
            }
            if (new DateTime(DB.GetLong("TimeBagExpireDate")) <= GlobalVars.TimeNow)
            {
                SetExtend(false);
                return;
            }
            UIGiftTime.timeBag = CapsConfig.GiftBags.Find(p => p.Id == 7);
            PopUp(UIWindowManager.Singleton.GetUIWindow<UIGiftTime>());
        });
        UIToolkits.AddChildComponentMouseClick(menu, "Extend/FestivalBtn", () =>
        {
            SetExtend(false);
            // The festival map opens only while its activity is open.
            FestivalManager.Instance.CurrentActivity.RefreshActive();
            if (FestivalManager.Instance.CurrentActivity.IsActive)
            {
                FestivalManager.Instance.ShowFestivalMap();
            }
        });
        // The hearts open the heart window, the coins the store.
        UIToolkits.AddChildComponentMouseClick(m_hud.transform, "Hearts", () => PopUp(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>()));
        UIToolkits.AddChildComponentMouseClick(m_hud.transform, "Coins", OnStoreBtn);
    }

    // The items of SetShowItem, in its order.
    private static readonly string[] ItemNames = { "Coins", "Hearts", "Stars", "PetPoint", "Mission", "GiftTime", "Festival", "Vip" };

    // The main menu is shown, and opened out to its buttons.
    public bool m_bShowMainMenu;
    public bool IsMainMenuShowingExtend;

    /// <summary>
    /// Shows the items asked for, in the order of ItemNames, and hides the main menu.
    /// </summary>
    public void SetShowItem(bool coins, bool hearts, bool stars, bool petPoint, bool mission, bool giftTime, bool festival, bool vip)
    {
        bool[] shows = { coins, hearts, stars, petPoint, mission, giftTime, festival, vip };
        for (int i = 0; i < ItemNames.Length; i++)
        {
            m_hud.transform.Find(ItemNames[i]).gameObject.SetActive(shows[i]);
        }
        SetMainMenu(false);
    }

    /// <summary>
    /// The map's bar: the coins, hearts, stars and pet points, and the main menu.
    /// </summary>
    public void ShowMapItems()
    {
        SetShowItem(true, true, true, true, false, false, false, false);
        SetMainMenu(true);
    }

    private void SetMainMenu(bool bShow)
    {
        m_hud.transform.Find("MainMenu").gameObject.SetActive(bShow);
        m_bShowMainMenu = bShow;
        if (!bShow)
        {
            SetExtend(false);
        }
    }

    private void SetExtend(bool bExtend)
    {
        IsMainMenuShowingExtend = bExtend;
        m_hud.transform.Find("MainMenu/Extend").gameObject.SetActive(bExtend);
    }

    /// <summary>
    /// The main button opens the menu out to its buttons, or folds it.
    /// </summary>
    public void OnMainBtn()
    {
        SetExtend(!IsMainMenuShowingExtend);
    }

    /// <summary>
    /// The menu's quit: the menu folds; in a level the quit is asked.
    /// </summary>
    public void OnQuitClicked()
    {
        SetExtend(false);
        if (BaseApplication.BaseSingleton.mCurGameState is GameState)
        {
            GameState.Instance.PopUpQuitGameUI();
        }
    }

    private void PopUp(UIWindow window)
    {
        SetExtend(false);
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(window);
    }

    private void OnStoreBtn()
    {
        SetExtend(false);
        if (BaseApplication.BaseSingleton.mCurGameState is GameState)
        {
            GameState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN, false);
        }
        else
        {
            LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN, false);
        }
    }

    /// <summary>
    /// The items show the player's coins, hearts, stars and pet points.
    /// </summary>
    public void Update()
    {
        m_hud.transform.Find("Coins").GetComponent<UILabel>().text = LocalUser.Current.Coins.ToString();
        m_hud.transform.Find("Hearts").GetComponent<UILabel>().text = HeartManager.HeartCount.ToString();
        m_hud.transform.Find("Stars").GetComponent<UILabel>().text = LocalUser.Current.TotalStar.ToString();
        m_hud.transform.Find("PetPoint").GetComponent<UILabel>().text = LocalUser.Current.PetPoint.ToString();
    }

    private Vector2 ScreenPos(Transform trans)
    {
        return UIToolkits.GetUIObjectScreenPos(trans, GlobalVars.cameraUI.GetComponent<Camera>());
    }

    /// <summary>
    /// Hides the bar's items; bHideMainMenu hides the main menu too.
    /// </summary>
    public void HideAllItem(bool bHideMainMenu)
    {
        foreach (Transform item in m_hud.transform)
        {
            item.gameObject.SetActive(!bHideMainMenu && item.name == "MainMenu");
        }
        m_bShowMainMenu = !bHideMainMenu;
        SetExtend(false);
    }

    public void JustShowMainMenu()
    {
        HideAllItem(false);
        SetMainMenu(true);
    }

    /// <summary>
    /// Each item flies from its slot into the main menu's bag, one after the other; done runs when
    /// the last one lands. Gold (no item) flies the coin icon.
    /// </summary>
    public void PlayFlyItems(List<PurchasedItem> items, List<Transform> froms, List<int> counts, Action done)
    {
        Vector2 to = ScreenPos(m_hud.transform.Find("MainMenu"));
        if (items.Count == 0)
        {
            done();
            return;
        }
        for (int i = 0; i < items.Count; i++)
        {
            bool last = i == items.Count - 1;
            FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, items[i] == PurchasedItem.None ? "BoxGold" : items[i].ToString(), ScreenPos(froms[i]), to, 0, i * 0.1f, () =>
            {
                if (last)
                {
                    done();
                }
            });
        }
    }

    /// <summary>
    /// Coins or pet points fly from the object into their item on the bar, as a burst of icons
    /// homing in on it. A homing flight has no set time, so 0 is returned.
    /// </summary>
    public float PlayFlyEffect(HudFlyEffect effect, Transform from, int count)
    {
        // Nothing flies for none, or without a place to fly from.
        if (count <= 0 || from == null)
        {
            return 0f;
        }
        string item = effect == HudFlyEffect.Gold ? "Coins" : "PetPoint";
        FlyEffectManager.Singleton.PlayFlyEffectWithCount(GlobalVars.cameraUI.GetComponent<Camera>(), from, m_hud.transform.Find(item), count, null, EffectCase.Attractor, EffectSprite.UISingleSpriteOnUI);
        return 0f;
    }

    public float PlayFlyEffect(HudFlyEffect effect, Component from, int count)
    {
        return PlayFlyEffect(effect, from.transform, count);
    }

    /// <summary>
    /// One item flies from the object into the main menu's bag.
    /// </summary>
    public void PlayFlyItem(PurchasedItem item, Transform from, int count)
    {
        PlayFlyItems(new List<PurchasedItem> { item }, new List<Transform> { from }, new List<int> { count }, () => { });
    }

    public void FlyItem(PurchasedItem item, Transform from, int count)
    {
        PlayFlyItem(item, from, count);
    }
}
