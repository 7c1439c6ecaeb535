/// <summary>
/// The server's answer to a reward code.
/// </summary>
public enum RewardState
{
    UnLogin,
    SeverError,
    CodeNotExist,
    AlreadyUsed,
    GetRewardSuccess,
}
