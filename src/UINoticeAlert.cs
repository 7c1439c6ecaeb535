/*
 * Shows a notification's reward popup. SetPushItem fills one slot per reward by reusing or cloning
 * the "Item1" template. The middle button grants every reward, flying each from its matching slot,
 * and closes the popup two seconds later. SetPushItem must run before the button is pressed,
 * because the claim reads m_noticeItem and indexes m_list by reward order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UINoticeAlert : UIWindow
{
    /// <summary>
    /// Notification being displayed; set by SetPushItem and read by the claim handler.
    /// </summary>
    NotificationManager.NotificationItem m_noticeItem;
    Transform m_item;
    /// <summary>
    /// Reward slots in display order. Index 0 is the "Item1" template and later slots are clones,
    /// so its length never shrinks.
    /// </summary>
    List<Transform> m_list = new List<Transform>();

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("MidBtn", () =>
        {
            // The button is disabled first so a second press during the two-second delay cannot
            // grant the rewards again.
            GetChildComponent<UIButton>("MidBtn").isEnabled = false;
            int order = 0;
            float delayTime = 0;

            // order follows the reward index, so each fly effect starts from the slot SetPushItem
            // built for that reward.
            foreach (var item in m_noticeItem.Rewards.Items)
            {
                if (item.Type == GameRewardType.Gold)
                {
                    PaymentManager.CoinsEvent = "Notice";
                    PaymentManager.GetInstance().AddCoins(item.Value);
                    delayTime = Mathf.Max(delayTime, HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, m_list[order], item.Value));
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Coins", item.Value, "NoticeReward", "NoticeDay" + m_noticeItem.AlertDay);
                    }
                }
                else if (item.Type == GameRewardType.Item)
                {
                    GameUserItemManager.ItemEvent = "Notice";
                    GameUserItemManager.Instance.AddItem(item.ItemId, item.Value);
                    HudManager.Instance.PlayFlyItem(item.ItemId, m_list[order], item.Value);
                    delayTime = Mathf.Max(delayTime, 1.5f);
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        // The analytics resource name is the item id with underscores removed,
                        // e.g. Item_AddOneHeart becomes "ItemAddOneHeart".
                        GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, item.ItemId.ToString().Replace("_", string.Empty), item.Value, "NoticeReward", "NoticeDay" + m_noticeItem.AlertDay);
                    }
                }
                else if (item.Type == GameRewardType.PetPoint)
                {
                    PetManager.Singleton.AddPetPoint(item.Value);
                    delayTime = Mathf.Max(delayTime, HudManager.Instance.PlayFlyEffect(HudFlyEffect.PetPoint, m_list[order], item.Value));
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        GameAnalyticsSDK.Wrapper.GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "PetPoint", item.Value, "NoticeReward", "NoticeDay" + m_noticeItem.AlertDay);
                    }
                }
                order++;
            }
            if (GameEnviroment.Instance.EnableGA)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("PushBackRewards");
            }
            // Closing is delayed two seconds so the fly effects are seen before the popup leaves.
            Timer.AddDelayFunc(2f, () =>
            {
                LoginState.Instance.ClosePopUpWindow(true);
            });
        }
        );
        m_item = GetChildComponent<Transform>("Item1");
        m_list.Add(m_item);
    }

    /// <summary>
    /// Rebuilds the slots for a notification: every existing slot is hidden, and one is shown,
    /// cloned if needed, for each reward. Slots beyond the reward count stay hidden.
    /// </summary>
    public void SetPushItem(NotificationManager.NotificationItem notice)
    {
        m_noticeItem = notice;
        // The window is reused, so the button a claim disabled is turned back on.
        GetChildComponent<UIButton>("MidBtn").isEnabled = true;
        foreach (var item in m_list)
        {
            item.gameObject.SetActive(false);
        }
        for (int i = 0; i < notice.Rewards.Items.Count; i++)
        {
            Transform item = null;
            if (m_list.Count <= i)
            {
                item = UIToolkits.Instantiate(m_item.gameObject).transform;
                m_list.Add(item);
            }
            else
            {
                item = m_list[i];
            }
            item.gameObject.SetActive(true);
            // Slots are spaced 170 units apart from the template's x; three rewards sit at x0,
            // x0+170 and x0+340.
            item.LocalPositionX(m_list[0].localPosition.x + 170 * i);
            if (notice.Rewards.Items[i].Type == GameRewardType.Gold)
            {
                UIToolkits.FindComponent<UISprite>(item, "Img").spriteName = "BoxGold";
            }
            if (notice.Rewards.Items[i].Type == GameRewardType.Item)
            {
                // Item rewards use the item id's enum name as the sprite name.
                UIToolkits.FindComponent<UISprite>(item, "Img").spriteName = notice.Rewards.Items[i].ItemId.ToString();
            }
            if (notice.Rewards.Items[i].Type == GameRewardType.PetPoint)
            {
                UIToolkits.FindComponent<UISprite>(item, "Img").spriteName = "BoxPetPoint";
            }
            UIToolkits.FindComponent<UILabel>(item, "Num").text = notice.Rewards.Items[i].Value.ToString();
        }

        // The message text is the notification's content as given.
        GetChildComponent<UILabel>("MessageLabel").text = notice.Content;
    }
}
