/// <summary>
/// The challenge reward of the day, shown instead of the challenge list while it is due.
/// </summary>
public class UIChallengeReward : UIWindow
{
}
