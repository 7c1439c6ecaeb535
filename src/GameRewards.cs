/// <summary>
/// A set of rewards granted together.
/// </summary>
public class GameRewards
{
}
