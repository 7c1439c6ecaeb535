/// <summary>
/// A hard stage of the map.
/// </summary>
public class HardStage
{
    public int StageNum;
}
