/// <summary>
/// Processing: the current tier's target is not reached; CanGetReward: its reward can be
/// claimed; Finished: every tier is claimed.
/// </summary>
public enum ArchivementState
{
    Processing,
    CanGetReward,
    Finished,
}
