/// <summary>
/// Why a level was lost. Default is running out of steps.
/// </summary>
public enum TGameFailReason
{
    Default,
    QuitBySelf,
    CanNotRestore,
    ScoreNotEnough,
}
