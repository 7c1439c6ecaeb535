using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The player's missions (table Config/Mission), one after another: "CurMission" is the current
/// one, LocalUser.CurMissionProgress its count so far. A mission counts the pieces eaten of the
/// kind it names (countOf, as the achievements do) up to its target.
/// </summary>
public class MissionManager
{
    public class MissionData
    {
        public string countOf;
        public int target;
    }

    public static MissionManager Instance;

    private List<MissionData> m_missions;
    // The current mission is complete and its toast waits to show.
    private bool m_completed;

    public MissionManager()
    {
        Instance = this;
        m_missions = new ConfigOperator().ReadTable("Mission").ToObject<List<MissionData>>();
    }

    public string GetCurMissionTitle()
    {
        return Localization.Get("MissionTitle" + DB.GetInt("CurMission"));
    }

    /// <summary>
    /// Count pieces eaten of a kind toward the current mission; reaching its target pops the
    /// mission toast.
    /// </summary>
    public void AddCount(string countOf, int count)
    {
        int cur = DB.GetInt("CurMission");
        if (cur >= m_missions.Count || m_missions[cur].countOf != countOf || m_completed)
        {
            return;
        }
        LocalUser.Current.CurMissionProgress += count;
        DB.SetInt("CurMissionProgress", LocalUser.Current.CurMissionProgress);
        if (LocalUser.Current.CurMissionProgress >= m_missions[cur].target)
        {
            m_completed = true;
            InGameNoticeManager.Instance.AddMission();
        }
    }

    public void NextMission()
    {
        m_completed = false;
        DB.SetInt("CurMission", DB.GetInt("CurMission") + 1);
        LocalUser.Current.CurMissionProgress = 0;
        DB.SetInt("CurMissionProgress", 0);
    }
}
