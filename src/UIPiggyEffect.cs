/// <summary>
/// The piggy's fill effect after a level.
/// </summary>
public class UIPiggyEffect : UIWindow
{
}
