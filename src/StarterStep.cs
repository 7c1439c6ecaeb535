/// <summary>
/// Steps of the new player's first session, reported as they happen.
/// </summary>
public enum StarterStep
{
    ShowLogin,
    GameInited,
    Stage2Clicked,
}
