using System.Collections.Generic;

/// <summary>
/// The player's play statistics, kept per stage.
/// </summary>
public class GameStatistics
{
    private Dictionary<int, StageStatistics> m_stages = new Dictionary<int, StageStatistics>();

    /// <summary>
    /// The statistics of the selected stage (GlobalVars.CurStageNum).
    /// </summary>
    public StageStatistics GetStageStatistics()
    {
        StageStatistics stage;
        if (!m_stages.TryGetValue(GlobalVars.CurStageNum, out stage))
        {
            stage = new StageStatistics();
            m_stages[GlobalVars.CurStageNum] = stage;
        }
        return stage;
    }
}
