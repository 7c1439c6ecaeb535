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
        m_hud = UnityEngine.Object.Instantiate(Resources.Load("UIPerfab/HudManager")) as GameObject;
        m_hud.name = "HudManager";
        m_hud.transform.parent = UIWindowManager.Singleton.UIAnchorObject[(int)UIWindowManager.Anchor.Top].transform;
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
    }

    public void JustShowMainMenu()
    {
        HideAllItem(false);
        m_hud.transform.Find("MainMenu").gameObject.SetActive(true);
    }

    /// <summary>
    /// Each item flies from its slot into the main menu's bag, one after the other; done runs when
    /// the last one lands.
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
            FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, items[i].ToString(), ScreenPos(froms[i]), to, 0, i * 0.1f, () =>
            {
                if (last)
                {
                    done();
                }
            });
        }
    }

    /// <summary>
    /// Coins or pet points fly from the object into their item on the bar. Returns the flight's
    /// time.
    /// </summary>
    public float PlayFlyEffect(HudFlyEffect effect, Transform from, int count)
    {
        string item = effect == HudFlyEffect.Gold ? "Coins" : "PetPoint";
        string sprite = effect == HudFlyEffect.Gold ? "BoxGold" : "PetPoint";
        return FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, sprite, ScreenPos(from), ScreenPos(m_hud.transform.Find(item)), 0, 0, null);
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
}
