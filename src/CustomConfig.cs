/// <summary>
/// The skin's own configuration.
/// </summary>
public class CustomConfig
{
    // Effect played where a bee or syrup piece is eaten.
    public static string BeeEatEffect = "BeeEatEffect";
}
