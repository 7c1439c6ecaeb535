/// <summary>
/// The time-stage event: while it is active, stages past 29 show its panel under UIStageInfo.
/// </summary>
public class TimeStageManager
{
    public static TimeStageManager Instance;

    public bool Active;

    public TimeStageManager()
    {
        Instance = this;
    }
}
