/// <summary>
/// The riddle's offer to shorten its wait.
/// </summary>
public class UIRiddleReduceTime : UIWindow
{
}
