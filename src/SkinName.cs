/// <summary>
/// The game's looks (skins).
/// </summary>
public enum SkinName
{
    JellyJam,
    JewelMania,
    BillingCrush,
    CookieBlast,
    DessertCrush,
    FruitBlast,
    CookieCrush,
    CandyWorld,
    FishCrush,
}
