/*
 * Shows the player's bag of owned items as a grid built by cloning one template slot, and lets
 * them open a detail board for an item and use it. OnShow and the manager's item time-out event
 * both rebuild the grid through RefreshItems. Clicking a slot stores that item as m_currentItem,
 * which the Use button and the per-frame countdown in OnUpdate then read. Using an item consumes
 * one from the manager, applies any heart reward and rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using static BaseApplication;

public class UIBaggage : UIWindow
{
    private UITweener m_introBoard;
    /// <summary>
    /// Slot transforms, reused across refreshes; index 0 is the scene template that all cloned
    /// slots copy and are positioned from.
    /// </summary>
    private List<Transform> m_items = new List<Transform>();

    // Item management
    private GameUserItemManager.GameUserItem m_currentItem;
    private List<GameUserItemManager.GameUserItem> m_storeItems;
    private UILabel m_timeCountDown;
    private float m_originTimeCountY;
    /// <summary>
    /// Startup time of the last countdown label update, used by OnUpdate to refresh it at most
    /// about once per second.
    /// </summary>
    private float m_lastupdatetime;

    public override void OnCreate()
    {
        m_items.Add(GetChildComponent<Transform>("ItemTrans"));
        m_introBoard = GetChildComponent<UITweener>("IntroBoard");
        m_timeCountDown = GetChildComponent<UILabel>("TimeCount");

        // Keeps the bag in step when timed items expire while the window is open.
        GameUserItemManager.Instance.OnItemTimeOut += Instance_OnItemTimeOut;

        // Tapping the board itself plays its tween backwards and hides it once the reverse
        // finishes; onFinished is cleared first so no earlier callback also fires.
        UIToolkits.AddChildComponentMouseClick(m_introBoard.gameObject, () =>
            {
                m_introBoard.onFinished.Clear();
                m_introBoard.PlayReverse();
                EventDelegate.Set(m_introBoard.onFinished, () =>
                {
                    m_introBoard.gameObject.SetActive(false);
                });
            });
        AddChildComponentMouseClick("CloseBtn", () =>
            {
                BaseSingleton.mCurGameState.ClosePopUpWindow();
            });
        AddChildComponentMouseClick("UseBtn", () =>
            {
                UseItem();
                m_introBoard.onFinished.Clear();
                m_introBoard.PlayReverse();
                EventDelegate.Set(m_introBoard.onFinished, () =>
                {
                    m_introBoard.gameObject.SetActive(false);
                });
            });

        // Baseline height of the countdown label, which each slot click shifts from depending on
        // whether the Use button is shown.
        m_originTimeCountY = m_timeCountDown.transform.localPosition.y;

        if (BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    void Instance_OnItemTimeOut(List<GameUserItemManager.GameUserItem> obj)
    {
        // Skips the rebuild while the window is hidden; OnShow rebuilds anyway.
        if (!this.Visible) return;
        RefreshItems();
    }

    public override void OnShow()
    {
        base.OnShow();
        RefreshItems();
        m_introBoard.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every existing slot, then shows and fills one per bag item, growing the pool by
    /// cloning when needed, and finally toggles the empty-bag notice.
    /// </summary>
    private void RefreshItems()
    {
        m_storeItems = GameUserItemManager.Instance.GetBagItems();
        for (int i = 0; i < m_items.Count; i++)
        {
            m_items[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_storeItems.Count; i++)
        {
            Transform newTrans = null;
            // Clones only after the template has been used for item 0 and while the pool is short;
            // with 3 bag items and one template, i=1 and i=2 each add a clone, giving 3 slots.
            if (i > 0 && m_items.Count < m_storeItems.Count)
            {
                newTrans = UIToolkits.Instantiate(m_items[0].gameObject).transform;
                m_items.Add(newTrans);
            }
            var item = m_storeItems[i];
            newTrans = m_items[i];
            newTrans.gameObject.SetActive(true);
            newTrans.name = "Item" + i;
            if (GameEnviroment.Instance.CurSkin == SkinName.BillingCrush)
            {
                // Lays slots out three per row; in the default skin item 4 sits at column 4%3=1
                // and row 4/3=1, so 150 right of and 200 below the template.
                newTrans.LocalPositionX(m_items[0].localPosition.x + i % 3 * 120);
                newTrans.LocalPositionY(m_items[0].localPosition.y - i / 3 * 180);
            }
            else
            {
                newTrans.LocalPositionX(m_items[0].localPosition.x + i % 3 * 150);
                newTrans.LocalPositionY(m_items[0].localPosition.y - i / 3 * 200);
            }
            newTrans.FindComponent<UILabel>("ItemName").text = Localization.Get("ItemName" + (int)m_storeItems[i].Item);
            newTrans.FindComponent<UILabel>("ItemNum").text = "x" + item.Count;

            if (item.Type == GameUserItemManager.UserItemType.Time)
                newTrans.FindComponent<UISprite>("TimeItem").gameObject.SetActive(true);
            else
                newTrans.FindComponent<UISprite>("TimeItem").gameObject.SetActive(false);

            var btn = newTrans.FindComponent<UIButton>("ItemBtn");
            btn.normalSprite = m_storeItems[i].Item.ToString();
            // The closure captures this iteration's item and slot, so each button shows the board
            // for its own item.
            UIToolkits.AddChildComponentMouseClick(btn.gameObject, () =>
            {
                m_introBoard.transform.position = newTrans.position;
                m_introBoard.transform.FindComponent<UILabel>("ItemName").text = Localization.Get("ItemName" + (int)item.Item);
                m_introBoard.transform.FindComponent<UILabel>("ItemIntro").text = Localization.Get("Intro_" + item.Item);
                m_introBoard.gameObject.SetActive(true);
                m_introBoard.onFinished.Clear();
                m_introBoard.direction = AnimationOrTween.Direction.Forward;
                m_introBoard.ResetToBeginning();
                m_introBoard.PlayForward();

                // Resetting to zero makes the next OnUpdate refresh the countdown text immediately
                // instead of waiting out the one-second interval.
                m_lastupdatetime = 0;
                // The countdown is only shown for items with a set end time that still have time
                // left.
                if (item.EndTime != DateTime.MinValue && item.LeftTime > new TimeSpan(0))
                {
                    m_timeCountDown.gameObject.SetActive(true);
                }
                else
                {
                    m_timeCountDown.gameObject.SetActive(false);
                }

                m_currentItem = item;

                // The label sits 20 lower by default and returns to its baseline only in the
                // branch that shows the Use button.
                m_timeCountDown.LocalPositionY(m_originTimeCountY - 20);

                if (!item.ItemData.UseInBag)
                {
                    m_introBoard.transform.FindComponent<UIButton>("UseBtn").gameObject.SetActive(false);
                }
                else if (HeartManager.HeartCount != HeartManager.MaxHeartCount)
                {
                    m_timeCountDown.LocalPositionY(m_originTimeCountY);
                    m_introBoard.transform.FindComponent<UIButton>("UseBtn").gameObject.SetActive(true);
                }
                else
                {
                    m_introBoard.transform.FindComponent<UIButton>("UseBtn").gameObject.SetActive(false);
                }
            });

        }
        if (m_storeItems.Count == 0)
        {
            GetChildComponent<Transform>("Empty").gameObject.SetActive(true);
        }
        else
        {
            GetChildComponent<Transform>("Empty").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Acts on the item last selected in RefreshItems; the manager consumes one unit first, then
    /// heart items grant their hearts.
    /// </summary>
    private void UseItem()
    {
        GameUserItemManager.ItemEvent = "Bag";
        GameUserItemManager.Instance.UseItem(m_currentItem.Item, 1);
        AudioController.Play("Purchase");

        switch (m_currentItem.Item)
        {
            case PurchasedItem.Item_AddOneHeart:
                HeartManager.HeartEvent = "Bag";
                HeartManager.AddHeart(1);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(
                    GameAnalyticsSDK.GAResourceFlowType.Source,
                    "Heart",
                    1,
                    "UseItem",
                    "AddOnHeart");
                }
                break;
            case PurchasedItem.Item_Hearts:
                HeartManager.HeartEvent = "Bag";
                // This item grants six hearts in one use.
                HeartManager.AddHeart(6);
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(
                    GameAnalyticsSDK.GAResourceFlowType.Source,
                    "Heart",
                    6,
                    "UseItem",
                    "Add5Heart");
                }
                break;
        }
        // Rebuilds the grid so the reduced count, or a removed item, is shown.
        RefreshItems();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Only runs while the countdown label is active, which requires a timed item to have been
        // selected.
        if (m_timeCountDown.gameObject.activeSelf && Timer.GetSysTimeSinceStartUp() - m_lastupdatetime > 1.0f)
        {
            m_lastupdatetime = Timer.GetSysTimeSinceStartUp();
            m_timeCountDown.text = string.Format(Localization.Get("ItemTimeOut"), GetTimeCountDownString(m_currentItem.LeftTime));
        }
    }

    /// <summary>
    /// Formats remaining time from the largest nonzero unit down; for example 1 day 2 hours 5
    /// minutes gives the day, hour and minute parts with localized units. English uses the shared
    /// helper instead.
    /// </summary>
    public static string GetTimeCountDownString(TimeSpan span)
    {
        if (GameEnviroment.Instance.CurLanguage == Language.English)
            return StringHelper.GetTimeCountDownString(span);

        if (span.Days > 0)
        {
            return span.Days + Localization.Get("TxtDays") + " " + span.Hours + Localization.Get("TxtHours") + " " + span.Minutes + Localization.Get("TxtMin");
        }
        else if (span.Hours > 0)
        {
            return span.Hours + Localization.Get("TxtHours") + " " + span.Minutes + Localization.Get("TxtMin");
        }
        else if (span.Minutes > 0)
        {
            return span.Minutes + Localization.Get("TxtMin");
        }
        else if (span.Seconds > 0)
        {
            // Any positive remainder under a minute is shown as a full minute.
            return "1Min";
        }
        // Zero or negative spans produce an empty string.
        return string.Empty;
    }
}
