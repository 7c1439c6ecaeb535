using System;
using System.Collections.Generic;

/// <summary>
/// The toasts of UIInGameNotice, shown one at a time for ShowTime seconds each, in the order
/// they were added. Update (each frame) hides a toast whose time is up and shows the next.
/// </summary>
public class InGameNoticeManager
{
    public const float ShowTime = 2f;

    public static InGameNoticeManager Instance;

    private Queue<Action<UIInGameNotice>> m_notices = new Queue<Action<UIInGameNotice>>();
    private float m_hideTime = -1;

    public InGameNoticeManager()
    {
        Instance = this;
    }

    /// <summary>
    /// A text toast: on the map board in the map state, else on the level's board.
    /// </summary>
    public void AddNotice(string text)
    {
        AddNotice(window =>
        {
            if (BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Login)
            {
                window.PopNoticeInMap(text);
            }
            else
            {
                window.PopNotice(text);
            }
        });
    }

    /// <summary>
    /// The toast of an achievement whose tier can now be claimed.
    /// </summary>
    public void AddArchivement(ArchivementData data)
    {
        AddNotice(window => window.PopArchivement(data));
    }

    /// <summary>
    /// The collection's progress, from the count before its last change to the count now.
    /// </summary>
    public void AddCollect()
    {
        AddNotice(window => window.PopCollectBoard());
    }

    /// <summary>
    /// The completed current mission; once its toast shows, the next mission starts.
    /// </summary>
    public void AddMission()
    {
        AddNotice(window =>
        {
            window.PopMission();
            MissionManager.Instance.NextMission();
        });
    }

    private void AddNotice(Action<UIInGameNotice> pop)
    {
        m_notices.Enqueue(pop);
        if (m_hideTime < 0)
        {
            ShowNext();
        }
    }

    private void ShowNext()
    {
        m_hideTime = -1;
        if (m_notices.Count > 0)
        {
            m_notices.Dequeue()(UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>());
            m_hideTime = Timer.GetSysTimeSinceStartUp() + ShowTime;
        }
    }

    public void Update()
    {
        if (m_hideTime >= 0 && Timer.GetSysTimeSinceStartUp() >= m_hideTime)
        {
            UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>().HideWindow();
            ShowNext();
        }
    }
}
