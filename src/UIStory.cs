/// <summary>
/// The story text between areas.
/// </summary>
public class UIStory : UIWindow
{
}
