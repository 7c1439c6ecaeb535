/// <summary>
/// The notice of an item unlocked.
/// </summary>
public class UIUnlockItem : UIWindow
{
}
