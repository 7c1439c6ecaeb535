using System;

/// <summary>
/// A reward code as the server keeps it: what it gives and the days it may be used.
/// </summary>
public class CloudReward
{
    public DateTime StartTime;
    public DateTime EndTime;
    public RewardCodeGives RewardType;
    public string Value1;
}
