/// <summary>
/// The head of a challenge level: the runner's progress.
/// </summary>
public class UIGameChallengeHead : UIWindow
{
}
