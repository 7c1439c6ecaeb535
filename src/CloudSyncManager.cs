/// <summary>
/// Keeps the player's saved data in step with the cloud store.
/// </summary>
public class CloudSyncManager
{
    public static CloudSyncManager Instance { get; private set; }

    // The saved keys that are copied to the cloud when the player's data is saved there.
    public string[] SyncKeys = new string[0];

    public CloudSyncManager()
    {
        Instance = this;
    }

    /// <summary>
    /// The player's progress keys are the ones synced.
    /// </summary>
    public void InitCustomerSyncMethod()
    {
        SyncKeys = new string[] { "StageAvailableCount", "FinishedStageCount", "StageStars", "StageScores", "Coins", "PetPoint" };
    }
}
