/// <summary>
/// The players' comments on a level.
/// </summary>
public class UIComment : UIWindow
{
}
