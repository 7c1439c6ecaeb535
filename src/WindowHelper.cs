using UnityEngine;

/// <summary>
/// Helpers shared by the windows.
/// </summary>
public static class WindowHelper
{
    /// <summary>
    /// Shows the window's loading mark ("LoadingData") while its data comes from the server.
    /// </summary>
    public static void LoadingData(UIWindow window, bool loading)
    {
        UIToolkits.SetActive(window.GetChildComponent<Transform>("LoadingData"), loading);
    }
}
