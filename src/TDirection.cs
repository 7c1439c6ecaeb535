/// <summary>
/// Directions between cells; y grows downward, so Down is a larger y.
/// </summary>
public enum TDirection
{
    EDir_Up,
    EDir_Down,
    EDir_Left,
    EDir_Right,
    EDir_UpRight,
    EDir_DownRight,
    EDir_LeftUp,
    EDir_LeftDown,
}
