/// <summary>
/// The notice of a new client version.
/// </summary>
public class UINewVersion : UIWindow
{
}
