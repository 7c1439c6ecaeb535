/// <summary>
/// The social login's connect window.
/// </summary>
public class UISocialLoginConnect : UIWindow
{
}
