/// <summary>
/// The riddle's retry.
/// </summary>
public class UIRiddleRetry : UIWindow
{
}
