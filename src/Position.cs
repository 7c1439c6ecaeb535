/// <summary>
/// A board cell (x column, y row from the top). Equal by value, so it serves as a dictionary key.
/// </summary>
public class Position
{
    public static Position UnAvailablePos = new Position(-1, -1);

    public int x;
    public int y;

    public Position()
    {
    }

    public Position(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    // Packs the cell into a map key; CreatePosition unpacks it.
    public int ToInt()
    {
        return x * 1000 + y;
    }

    public static Position CreatePosition(int value)
    {
        return new Position(value / 1000, value % 1000);
    }

    public override bool Equals(object obj)
    {
        Position other = obj as Position;
        return other != null && other.x == x && other.y == y;
    }

    public override int GetHashCode()
    {
        return ToInt();
    }
}
