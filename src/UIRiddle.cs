/// <summary>
/// The riddle screen of the map; UIStageInfo hides it when a riddle level starts.
/// </summary>
public class UIRiddle : UIWindow
{

    /// <summary>
    /// A pop-up over the riddle screen darkens it ("DarkMask").
    /// </summary>
    public static void DarkScreen()
    {
        UIWindowManager.Singleton.GetUIWindow<UIRiddle>().GetChildComponent<UnityEngine.Transform>("DarkMask").gameObject.SetActive(true);
    }

    /// <summary>
    /// The pop-up over the riddle screen has closed: the screen is light again.
    /// </summary>
    public static void Back()
    {
        UIWindowManager.Singleton.GetUIWindow<UIRiddle>().GetChildComponent<UnityEngine.Transform>("DarkMask").gameObject.SetActive(false);
    }
}
