using System;

/// <summary>
/// The player's hearts, spent to play a stage, and free-heart periods.
/// </summary>
public static class HeartManager
{
    public const string Key_Free_Heart_End = "FreeHeartEnd";
    public static int MaxHeartCount = 5;

    // Where hearts are being got, for the analytics events.
    public static string HeartEvent;

    // A heart comes back every 30 minutes while the player has fewer than the maximum.
    private const int HeartInterval = 30 * 60;

    private static int m_heartCount = MaxHeartCount;
    private static DateTime m_heartTime = DateTime.UtcNow;

    /// <summary>
    /// The hearts held, saved as "HeartCount"; reading it first adds the hearts refilled since
    /// GetHeartTime.
    /// </summary>
    public static int HeartCount
    {
        get
        {
            Refill();
            return m_heartCount;
        }
        set
        {
            Refill();
            m_heartCount = value;
            DB.SetInt("HeartCount", value);
            DB.SetLong("HeartTime", m_heartTime.Ticks);
        }
    }

    /// <summary>
    /// When (UTC) the heart being refilled started; at the maximum no refill runs and it is now.
    /// </summary>
    public static DateTime GetHeartTime
    {
        get
        {
            Refill();
            return m_heartTime;
        }
    }

    /// <summary>
    /// Seconds to refill one heart.
    /// </summary>
    public static int GetHeartInterval()
    {
        return HeartInterval;
    }

    /// <summary>
    /// Loads the saved hearts and refill start; the hearts refilled since then come on reading.
    /// </summary>
    public static void ReadHeart()
    {
        m_heartCount = DB.GetInt("HeartCount", MaxHeartCount);
        m_heartTime = new DateTime(DB.GetLong("HeartTime", GlobalVars.TimeUtcNow.Ticks));
    }

    private static void Refill()
    {
        DateTime now = GlobalVars.TimeUtcNow;
        if (m_heartCount >= MaxHeartCount)
        {
            m_heartTime = now;
            return;
        }
        int refilled = (int)((now - m_heartTime).TotalSeconds / HeartInterval);
        if (refilled > 0)
        {
            m_heartCount = Math.Min(MaxHeartCount, m_heartCount + refilled);
            m_heartTime = m_heartCount >= MaxHeartCount ? now : m_heartTime.AddSeconds(refilled * HeartInterval);
            DB.SetInt("HeartCount", m_heartCount);
            DB.SetLong("HeartTime", m_heartTime.Ticks);
        }
    }

    /// <summary>
    /// Playing a stage takes a heart, except in a free-heart period.
    /// </summary>
    public static void EnterStage()
    {
        if (new DateTime(DB.GetLong(Key_Free_Heart_End, 0)) > GlobalVars.TimeNow)
        {
            return;
        }
        HeartCount--;
        DB.SetInt("HeartCount", HeartCount);
    }

    /// <summary>
    /// Hearts are free for the minutes given, added to a running free period.
    /// </summary>
    public static void StartFreeHeart(int minutes)
    {
        DateTime end = new DateTime(DB.GetLong(Key_Free_Heart_End, 0));
        if (end < GlobalVars.TimeNow)
        {
            end = GlobalVars.TimeNow;
        }
        DB.SetLong(Key_Free_Heart_End, end.AddMinutes(minutes).Ticks);
    }

    /// <summary>
    /// A stage can be played with a heart held or in a free-heart period.
    /// </summary>
    public static bool CanUseHeart()
    {
        return HeartCount > 0 || new DateTime(DB.GetLong(Key_Free_Heart_End, 0)) > GlobalVars.TimeNow;
    }

    public static void AddHeart(int count)
    {
        HeartCount += count;
        DB.SetInt("HeartCount", HeartCount);
    }

    /// <summary>
    /// Leaving a stage without a move gives back the heart that entering took (none was taken in
    /// a free-heart period).
    /// </summary>
    public static void ExitStageRecoverHeart()
    {
        if (new DateTime(DB.GetLong(Key_Free_Heart_End, 0)) > GlobalVars.TimeNow)
        {
            return;
        }
        AddHeart(1);
    }
}
