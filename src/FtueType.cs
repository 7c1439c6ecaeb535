/// <summary>
/// Where a tutorial's steps run: on the map or in a level.
/// </summary>
public enum FtueType
{
    Map,
    Game,
}
