/// <summary>
/// The social screen.
/// </summary>
public class UISocial : UIWindow
{
}
