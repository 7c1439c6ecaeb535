/// <summary>
/// Start-up steps shared by the states: the payment, the pets' score colours and the map.
/// </summary>
public static class Initor
{
    /// <summary>
    /// The payment manager is made, before its Init.
    /// </summary>
    public static void InitPayment()
    {
        PaymentManager.GetInstance();
    }

    /// <summary>
    /// The pets' colours are read from the save; a first run gives each pet its own.
    /// </summary>
    public static void InitPetScoreColor()
    {
        if (!DB.HasKey("PetScoreColor"))
        {
            DB.SetIntArray("PetScoreColor", new int[] { 0, 1, 2, 3, 4 });
        }
    }

    /// <summary>
    /// The map is made on the first entry to it.
    /// </summary>
    public static void CheckMapInit()
    {
        if (MapController.Instance == null)
        {
            new MapController();
        }
    }
}
