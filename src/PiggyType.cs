/// <summary>
/// How the piggy is broken: free (with a video when there is one), or bought as the gift bag
/// 16, 17 or 18 for Level1, Level2 and Level3.
/// </summary>
public enum PiggyType
{
    Free,
    Level1,
    Level2,
    Level3,
}
