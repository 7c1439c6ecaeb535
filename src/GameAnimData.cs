/// <summary>
/// Plain data holder: three grid Positions (current, from, to) and a float delyTime.
/// </summary>
public class GameAnimData
{
    public Position current;
    public Position from;
    public Position to;

    public float delyTime;
}
