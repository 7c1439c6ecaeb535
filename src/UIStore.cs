/// <summary>
/// The store window.
/// </summary>
public class UIStore : UIWindow
{
    public enum StoreTab
    {
        COIN,
    }
}
