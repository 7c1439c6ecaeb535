// Stand-in for NGUI's Localization: text tables per language, read from Resources/Localization/<language>.txt
// as lines "key = value" ("\n" in a value is a line break; blank lines and lines starting with "//" are skipped).
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string s_language = "English";
    static Dictionary<string, string> s_table;

    public static string language
    {
        get { return s_language; }
        set
        {
            if (s_language == value) return;
            s_language = value;
            s_table = null;
        }
    }

    public static void Set(string language, byte[] bytes)
    {
        s_language = language;
        s_table = Parse(Encoding.UTF8.GetString(bytes));
    }

    public static string Get(string key)
    {
        if (s_table == null)
        {
            TextAsset asset = Resources.Load("Localization/" + s_language) as TextAsset;
            s_table = Parse(asset != null ? asset.text : "");
        }
        string text;
        return key != null && s_table.TryGetValue(key, out text) ? text : key;
    }

    static Dictionary<string, string> Parse(string data)
    {
        Dictionary<string, string> table = new Dictionary<string, string>();
        StringReader reader = new StringReader(data);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            int eq = line.IndexOf('=');
            if (eq <= 0 || line.TrimStart().StartsWith("//")) continue;
            table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return table;
    }
}
