/// <summary>
/// What flies to the top bar: coins or pet points.
/// </summary>
public enum HudFlyEffect
{
    Gold,
    PetPoint,
}
