/// <summary>
/// The player's pets and their pet points.
/// </summary>
public class PetManager
{
    public static PetManager Singleton;

    public PetManager()
    {
        Singleton = this;
    }

    public void AddPetPoint(int count)
    {
        LocalUser.Current.PetPoint += count;
        DB.SetInt("PetPoint", LocalUser.Current.PetPoint);
    }

    public void UsePetPoint(int count)
    {
        AddPetPoint(-count);
    }

    /// <summary>
    /// Opens the next pet slot; "PetPositionCount" counts the slots opened.
    /// </summary>
    public void UnlockPetPosition()
    {
        DB.SetInt("PetPositionCount", DB.GetInt("PetPositionCount") + 1);
    }

    /// <summary>
    /// The pets' second start-up step, once the player is in: the slots opened are read.
    /// </summary>
    public void InitStage2()
    {
        PetPositionCount = DB.GetInt("PetPositionCount");
    }

    // The pet slots opened.
    public int PetPositionCount;
}
