/// <summary>
/// The level's background; showing it frames the level with its head and bottom bar.
/// </summary>
public class UIGameBackground : UIWindow
{
    public void ShowGameBackground()
    {
        ShowWindow();
        // The level covers the map.
        if (MapController.Instance != null)
        {
            MapController.Instance.HideAreaStages();
        }
        UIWindowManager.Singleton.GetUIWindow<UIGameHead>().ShowWindow();
        UIWindowManager.Singleton.GetUIWindow<UIGameBottom>().ShowWindow();
    }
}
