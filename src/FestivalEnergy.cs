using System;

/// <summary>
/// The festival's energy: runs of the event left. Using one starts its recovery; after
/// recoverMinutes the energy is full again and onAddEnergy fires.
/// </summary>
public class FestivalEnergy
{
    public const string Key_Energy = "Key_Energy";          // energy left
    public const string Key_Energy_Used = "Key_Energy_Used"; // when the recovery started

    public event Action onAddEnergy;

    private string m_festivalName;
    private int m_maxCount;
    private int m_recoverMinutes;

    public FestivalEnergy(string festivalName, int maxCount, int recoverMinutes)
    {
        m_festivalName = festivalName;
        m_maxCount = maxCount;
        m_recoverMinutes = recoverMinutes;
    }

    public int EnergyCount
    {
        get { return DB.GetInt(Key_Energy + m_festivalName, m_maxCount); }
        private set { DB.SetInt(Key_Energy + m_festivalName, value); }
    }

    public void UseEnergy()
    {
        if (EnergyCount == m_maxCount)
        {
            DB.SetLong(Key_Energy_Used + m_festivalName, GlobalVars.TimeNow.Ticks);
        }
        EnergyCount--;
    }

    /// <summary>
    /// Refills the energy once its recovery time has passed.
    /// </summary>
    public void RefreshEnergy()
    {
        if (EnergyCount >= m_maxCount)
        {
            return;
        }
        DateTime used = new DateTime(DB.GetLong(Key_Energy_Used + m_festivalName, 0));
        if ((GlobalVars.TimeNow - used).TotalMinutes >= m_recoverMinutes)
        {
            EnergyCount = m_maxCount;
            if (onAddEnergy != null)
            {
                onAddEnergy();
            }
        }
    }
}
