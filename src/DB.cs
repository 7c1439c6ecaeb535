using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The saved data: typed values over PlayerPrefs. The fields named by InitEncryptionField keep
/// their int values encoded (XOR with a constant) under the same key.
/// </summary>
public static class DB
{
    private const int EncryptionMask = 0x5A3C96E1;

    private static HashSet<string> m_encryptionFields = new HashSet<string>();

    public static void InitEncryptionField(string[] fields)
    {
        m_encryptionFields = new HashSet<string>(fields);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        int value = PlayerPrefs.GetInt(key, defaultValue);
        return m_encryptionFields.Contains(key) ? value ^ EncryptionMask : value;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, m_encryptionFields.Contains(key) ? value ^ EncryptionMask : value);
    }

    /// <summary>
    /// A key stored as an int gives the int as text.
    /// </summary>
    public static string GetString(string key, string defaultValue = "")
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        string value = PlayerPrefs.GetString(key, null);
        return value != null ? value : GetInt(key).ToString();
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    /// <summary>
    /// Longs are kept as text.
    /// </summary>
    public static long GetLong(string key, long defaultValue = 0)
    {
        string value = PlayerPrefs.GetString(key, null);
        return value != null ? long.Parse(value) : defaultValue;
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    /// <summary>
    /// The stored array (kept as comma-separated text) cut or padded with defaultValue to length.
    /// </summary>
    public static int[] GetIntArray(string key, int defaultValue, int length)
    {
        int[] array = new int[length];
        string[] parts = GetString(key).Split(',');
        for (int i = 0; i < length; i++)
        {
            array[i] = i < parts.Length && parts[i].Length > 0 ? int.Parse(parts[i]) : defaultValue;
        }
        return array;
    }

    public static void SetIntArray(string key, int[] array)
    {
        PlayerPrefs.SetString(key, string.Join(",", array));
    }
}
