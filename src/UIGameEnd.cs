/// <summary>
/// The level-end (win) window.
/// </summary>
public class UIGameEnd : UIWindow
{
}
