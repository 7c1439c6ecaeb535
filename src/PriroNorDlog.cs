using UnityEngine;

/// <summary>
/// The session log: a log-out records the stages finished when the game closes.
/// </summary>
public class PriroNorDlog
{
    private static PriroNorDlog m_instance;

    public static PriroNorDlog Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PriroNorDlog();
            }
            return m_instance;
        }
    }

    public void LogOut(int finishedStageCount)
    {
        DB.SetInt("LogOutFinishedStage", finishedStageCount);
        Debug.Log("LogOut finished = " + finishedStageCount);
    }
}
