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
}
