/// <summary>
/// The opening comic of the first map card.
/// </summary>
public class UIComic : UIWindow
{
}
