/// <summary>
/// The phases of the runner race in UIPassOthers.
/// </summary>
public enum RunState
{
    Outside,
    Passing,
    End,
    FailedRunning,
    Failed,
}
