/// <summary>
/// A hard stage of the map, with the coins and pet points its first win gives.
/// </summary>
public class HardStage
{
    public int StageNum;
    public int Coin;
    public int PetPoint;
}
