/// <summary>
/// The time-stage event's panel, shown under UIStageInfo while the event is active.
/// </summary>
public class UITimeStage : UIWindow
{
}
