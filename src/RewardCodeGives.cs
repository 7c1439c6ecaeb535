/// <summary>
/// What a reward code gives; CloudReward.Value1 holds the amount (or the stage for JumpStage).
/// </summary>
public enum RewardCodeGives
{
    FreeCoins,
    CP,
    Heart,
    JumpStage,
    OpenDev,
}
