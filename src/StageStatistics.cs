/// <summary>
/// A stage's play statistics: how often it was started, and when it was last started.
/// </summary>
public class StageStatistics
{
    public int PlayCount;
    public float StartTime;

    public void StartPlay()
    {
        PlayCount++;
        StartTime = Timer.GetSysTimeSinceStartUp();
    }
}
