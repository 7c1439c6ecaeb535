/// <summary>
/// The player's missions, one after another; LocalUser.CurMissionProgress is the current one.
/// </summary>
public class MissionManager
{
    public static MissionManager Instance;

    public MissionManager()
    {
        Instance = this;
    }

    public string GetCurMissionTitle()
    {
        return Localization.Get("MissionTitle" + LocalUser.Current.CurMissionProgress);
    }
}
