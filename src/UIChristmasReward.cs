using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Christmas activity's reward: what a level reward or a star box has just granted, a slot a
/// reward (Item1..Item5, sprite and "Label"); ButtonOK closes it.
/// </summary>
public class UIChristmasReward : UIWindow
{
    private List<GameRewards.RewardValue> m_rewards;

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("ButtonOK", () =>
        {
            LoginState.Instance.ClosePopUpWindow(true);
        });
    }

    /// <summary>
    /// Pops the window up with the rewards granted, in the next frame: back from a level the map
    /// state sets its top bar first, and the window then keeps its own.
    /// </summary>
    public void ShowRewards(List<GameRewards.RewardValue> rewards)
    {
        m_rewards = rewards;
        Timer.AddDelayFunc(0f, () => LoginState.Instance.PopUpWindow(this));
    }

    /// <summary>
    /// Gold shows its amount, free hearts and timed boosters their minutes, other items their
    /// count; slots past the rewards are hidden.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        for (int i = 0; i < 5; i++)
        {
            Transform item = GetChildComponent<Transform>("Item" + (i + 1));
            item.gameObject.SetActive(i < m_rewards.Count);
            if (i >= m_rewards.Count)
            {
                continue;
            }
            GameRewards.RewardValue reward = m_rewards[i];
            UISprite sprite = item.GetComponent<UISprite>();
            UILabel label = UIToolkits.FindComponent<UILabel>(item, "Label");
            if (reward.Type == GameRewardType.Gold)
            {
                sprite.spriteName = "BoxGold";
                label.text = "x" + reward.Value;
            }
            else if (reward.ItemId == PurchasedItem.Item_InfiniteHeart)
            {
                sprite.spriteName = "Item_InfiniteHeart_3";
                label.text = "+" + reward.TimeLimit + "min";
            }
            else if (reward.ItemId == PurchasedItem.ItemPreGame_AddEatColor && reward.TimeLimit > 0)
            {
                sprite.spriteName = "ItemPreGame_AddEatColor_1";
                label.text = "+" + reward.TimeLimit + "min";
            }
            else
            {
                sprite.spriteName = reward.ItemId.ToString();
                label.text = "x" + reward.Value;
            }
        }
    }
}
