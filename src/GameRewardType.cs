/// <summary>
/// What a reward gives: coins, a bag item or pet points.
/// </summary>
public enum GameRewardType
{
    Gold,
    Item,
    PetPoint,
}
