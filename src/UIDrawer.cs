/// <summary>
/// Draws the interface's shared pieces; made once at start-up.
/// </summary>
public class UIDrawer
{
    public static UIDrawer Instance { get; private set; }

    public UIDrawer()
    {
        Instance = this;
    }
}
