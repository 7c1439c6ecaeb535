/// <summary>
/// Events that change how hard the player finds the game (LocalUser.HardScore).
/// </summary>
public enum HardScores
{
    HaveyUser,
}
