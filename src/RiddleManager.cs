/// <summary>
/// The riddle levels: each of the MAX_LEVEL riddles has three sub-levels, numbered 1 to 3, and
/// riddle ids count all sub-levels from 1.
/// </summary>
public class RiddleManager
{
    public const int MAX_LEVEL = 10;

    public static RiddleManager Singleton;

    // The riddle being played (1-based) and its sub-level (1 to 3).
    public int CurLevel = 1;
    public int CurSubLevel = 1;

    public RiddleManager()
    {
        Singleton = this;
    }

    public int GetCurrentRiddleId()
    {
        return (CurLevel - 1) * 3 + CurSubLevel;
    }

    public enum LevelState
    {
        NOT_ARRIVED,
        ARRIVED,
    }

    // The map stage at which each riddle opens (table Config/Riddles).
    private int[] m_openStages = new ConfigOperator().ReadTable("Riddles").ToObject<int[]>();

    public int GetRiddleTotoalCount()
    {
        return m_openStages.Length;
    }

    public int GetOpenStage(int riddle)
    {
        return m_openStages[riddle - 1];
    }

    /// <summary>
    /// The stars of the riddle's three sub-levels.
    /// </summary>
    public void GetSubLevelStar(int riddle, out int mainStar, out int bonusStar1, out int bonusStar2)
    {
        int first = (riddle - 1) * 3;
        mainStar = LocalUser.Current.RiddleStars[first];
        bonusStar1 = LocalUser.Current.RiddleStars[first + 1];
        bonusStar2 = LocalUser.Current.RiddleStars[first + 2];
    }

    /// <summary>
    /// ARRIVED once the riddle's main sub-level is won.
    /// </summary>
    public LevelState GetLevelState(int riddle)
    {
        return LocalUser.Current.RiddleStars[(riddle - 1) * 3] > 0 ? LevelState.ARRIVED : LevelState.NOT_ARRIVED;
    }
}
