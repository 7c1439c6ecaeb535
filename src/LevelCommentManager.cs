/// <summary>
/// The players' comments on levels (shown when GlobalVars.UseLevelCommmet is on).
/// </summary>
public class LevelCommentManager
{
    public static LevelCommentManager Instance { get; private set; }

    public LevelCommentManager()
    {
        Instance = this;
    }
}
