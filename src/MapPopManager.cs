using System.Collections.Generic;

/// <summary>
/// The windows that pop up on the map, in turn.
/// </summary>
public static class MapPopManager
{
    // Windows waiting to pop up on the map, the lowest priority number first.
    private static List<KeyValuePair<int, UIWindow>> m_popWindowsInMap = new List<KeyValuePair<int, UIWindow>>();

    /// <summary>
    /// Queues the window to pop up on the map; a window already waiting is not queued twice.
    /// </summary>
    public static void SetPopWindowInMap(UIWindow window, int priority)
    {
        if (m_popWindowsInMap.Exists(p => p.Value == window))
        {
            return;
        }
        int index = m_popWindowsInMap.FindIndex(p => p.Key > priority);
        m_popWindowsInMap.Insert(index < 0 ? m_popWindowsInMap.Count : index, new KeyValuePair<int, UIWindow>(priority, window));
    }

    /// <summary>
    /// Pops the first window waiting on the map; false when none waits.
    /// </summary>
    public static bool PopActivite()
    {
        if (m_popWindowsInMap.Count == 0)
        {
            return false;
        }
        UIWindow window = m_popWindowsInMap[0].Value;
        m_popWindowsInMap.RemoveAt(0);
        LoginState.Instance.PopUpWindow(window);
        return true;
    }

    // The challenge list waits for the windows popped before it to be closed.
    private static bool m_challengeListWaiting;

    /// <summary>
    /// After a normal level, offers today's challenge when the player has not started it. The
    /// list closes every pop-up, so it comes after those already shown.
    /// </summary>
    public static bool PopStartChallengeFromNormalGame()
    {
        if (!ChallengeManager.HasChallengeToday())
        {
            return false;
        }
        if (LoginState.Instance.GetPopUpWindow() != null)
        {
            m_challengeListWaiting = true;
            return true;
        }
        LoginState.Instance.PopChallengeListUI();
        return true;
    }

    /// <summary>
    /// Runs each frame on the map: a waiting challenge list pops once no pop-up is left.
    /// </summary>
    public static void Update()
    {
        if (m_challengeListWaiting && LoginState.Instance.GetPopUpWindow() == null)
        {
            m_challengeListWaiting = false;
            LoginState.Instance.PopChallengeListUI();
        }
    }

    /// <summary>
    /// Pops UIGift with the gift bag for the place, when there is one.
    /// </summary>
    public static void PopGiftBag(GiftBagManager.PopPos pos)
    {
        if (GiftBagManager.Instance == null || GiftBagManager.Instance.GetCurrent(pos) == null)
        {
            return;
        }
        UIGift.popPos = pos;
        LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIGift>());
    }

    /// <summary>
    /// The daily reward pops on the map once a day ("DailyGetRewardDay").
    /// </summary>
    public static void PopDailyReward()
    {
        if (LocalUser.Current.DailyGetRewardDay == GlobalVars.TimeNow.DayOfYear)
        {
            return;
        }
        LocalUser.Current.DailyGetRewardDay = GlobalVars.TimeNow.DayOfYear;
        DB.SetInt("DailyGetRewardDay", LocalUser.Current.DailyGetRewardDay);
        LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDailyRewards>());
    }

    /// <summary>
    /// The lucky draw pops on the map once a day ("LuckyDrawDay").
    /// </summary>
    public static void PopLuckyDraw()
    {
        if (DB.GetInt("LuckyDrawDay") == GlobalVars.TimeNow.DayOfYear)
        {
            return;
        }
        DB.SetInt("LuckyDrawDay", GlobalVars.TimeNow.DayOfYear);
        LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIActivityDraw>());
    }
}
