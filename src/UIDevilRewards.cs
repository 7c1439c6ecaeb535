/// <summary>
/// The devil reward offered on a lost hard stage.
/// </summary>
public class UIDevilRewards : UIWindow
{
}
