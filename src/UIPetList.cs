/// <summary>
/// The pets.
/// </summary>
public class UIPetList : UIWindow
{
}
