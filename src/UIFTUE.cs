/// <summary>
/// The first tutorial over a level.
/// </summary>
public class UIFTUE : UIWindow
{
}
