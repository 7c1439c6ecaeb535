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

    /// <summary>
    /// Run each frame once loading has ended; the helpers keep nothing that moves on by itself.
    /// </summary>
    public static void Update()
    {
    }
}
