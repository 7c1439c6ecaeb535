/// <summary>
/// Phases of a level: built and waiting for the start effect, played, and ended.
/// </summary>
public enum TGameFlow
{
    EGameState_Start,
    EGameState_Playing,
    EGameState_EndEatingSpecial,
    EGameState_EndStepRewarding,
    EGameState_End,
}
