/// <summary>
/// The Christmas activity's reward.
/// </summary>
public class UIChristmasReward : UIWindow
{
}
