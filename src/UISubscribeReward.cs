/// <summary>
/// The subscription's reward.
/// </summary>
public class UISubscribeReward : UIWindow
{
}
