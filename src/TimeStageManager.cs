/// <summary>
/// The time-stage event: while it is active, stages past 29 show its panel under UIStageInfo.
/// It is switched by the server flag "OpenTimeStage".
/// </summary>
public class TimeStageManager
{
    public const string Key_ServerFlag = "OpenTimeStage";

    public static TimeStageManager Instance;

    public bool Active;

    public TimeStageManager()
    {
        Instance = this;
        Active = ServerFlag.Instance.GetIntFlag(Key_ServerFlag) == 1;
    }
}
