/// <summary>
/// One tutorial step: the window it belongs to, when it runs (type 0 after the window shows,
/// 1 after it hides) and the text key it shows.
/// </summary>
public class FtueItem
{
    public int Stage;
    public FtueType Where;
    public string Window;
    public int Type;
    public string Text;
    // The first-time player's mystery gift that the step gives (none: null).
    public GameRewards Gift;
}
