using System;
using System.Collections.Generic;

/// <summary>
/// The tutorial window: shows the loaded steps' texts one after another; "NextBtn" goes on, and
/// after the last the window hides and the steps count as finished.
/// </summary>
public class UIFTUENew : UIWindow
{
    private List<FtueItem> m_items = new List<FtueItem>();
    private int m_index;
    private Action m_onDone;
    private UILabel m_text;

    public override void OnCreate()
    {
        m_text = GetChildComponent<UILabel>("Text");
        AddChildComponentMouseClick("NextBtn", OnNext);
    }

    public void LoadFtueData(List<FtueItem> items)
    {
        m_items = items;
        m_index = 0;
    }

    public void ShowFTUE(Action onDone = null)
    {
        m_onDone = onDone;
        m_text.text = Localization.Get(m_items[m_index].Text);
        ShowWindow();
    }

    private void OnNext()
    {
        FtueManager.Instance.Finish(m_items[m_index]);
        if (m_items[m_index].Gift != null)
        {
            ShowGift(m_items[m_index].Gift);
        }
        m_index++;
        if (m_index < m_items.Count)
        {
            m_text.text = Localization.Get(m_items[m_index].Text);
            return;
        }
        FtueManager.Instance.ChangeUIParent(false);
        HideWindow();
        if (m_onDone != null)
        {
            m_onDone();
        }
    }

    /// <summary>
    /// The mystery gift shows its items and pet points in UINewItem; OK credits them.
    /// </summary>
    private void ShowGift(GameRewards gift)
    {
        List<GameRewards.RewardValue> items = gift.Items.FindAll(r => r.Type == GameRewardType.Item);
        foreach (GameRewards.RewardValue reward in items)
        {
            UINewItem.AppendItem(reward.ItemId, reward.Value, reward.TimeLimit);
        }
        foreach (GameRewards.RewardValue reward in gift.Items.FindAll(r => r.Type == GameRewardType.PetPoint))
        {
            // UINewItem takes the shown points off until OK gives them back.
            PetManager.Singleton.AddPetPoint(reward.Value);
            UINewItem.AppendPetPoint(reward.Value);
        }
        UINewItem.ShowItems(() =>
        {
            foreach (GameRewards.RewardValue reward in items)
            {
                GameUserItemManager.Instance.AddItem(reward.ItemId, reward.Value, reward.TimeLimit);
            }
        });
    }
}
