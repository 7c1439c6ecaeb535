/// <summary>
/// State of a piece: Moving while it drops a cell, MovingEnd when it has landed but may drop on.
/// </summary>
public enum BlockState
{
    Normal,
    Locked,
    Eating,
    Moving,
    MovingEnd,
}
