using System;
using System.Globalization;

/// <summary>
/// The data-protection consent asked of players in Europe (the EU and the EEA, by the device's
/// region). The choice is saved as "UseGDPR".
/// </summary>
public static class GDPRManager
{
    private static readonly string[] m_europeRegions =
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV",
        "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB", "IS", "LI", "NO",
    };

    public static bool isEuropn = Array.IndexOf(m_europeRegions, RegionInfo.CurrentRegion.TwoLetterISORegionName) >= 0;

    public static void SetGDPR(bool consent)
    {
        GlobalVars.UseGDPR = consent;
        DB.SetInt("UseGDPR", consent ? 1 : 0);
    }
}
