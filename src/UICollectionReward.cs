/// <summary>
/// The collection's reward.
/// </summary>
public class UICollectionReward : UIWindow
{
}
