/// <summary>
/// The window that sells GlobalVars.UsingItem.
/// </summary>
public class UIGetItem : UIWindow
{
}
