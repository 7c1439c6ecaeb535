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
}
