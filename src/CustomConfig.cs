using System.Collections.Generic;

/// <summary>
/// The skin's own configuration.
/// </summary>
public class CustomConfig
{
    // Effect played where a bee or syrup piece is eaten.
    public static string BeeEatEffect = "BeeEatEffect";

    // The gift guide's reward for each block of four stages (table Config/GuideRewards).
    public static List<GameRewards> GuideRewards = new ConfigOperator().ReadTable("GuideRewards").ToObject<List<GameRewards>>();
}
