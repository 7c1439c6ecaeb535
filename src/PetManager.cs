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
}
