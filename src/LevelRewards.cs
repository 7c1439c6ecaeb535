/// <summary>
/// Plain data holder that pairs a sprite name and a description text with a GameRewards value.
/// </summary>
public class LevelRewards
{
    public string spriteName;
    public string describe;
    public GameRewards rewards;

    public LevelRewards() { }
}
