/*
 * Tracks named countdowns as end times in ticks and keeps them in DB between runs. The constructor
 * sets the static Instance. Load replaces the in-memory map with the stored string, and Update
 * drops every entry whose end is at or before GlobalVars.TimeNow. DB is rewritten only when
 * something was dropped.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The running countdowns by name, each with its end time, kept in DB "CountDowns" as
/// "name=ticks;..." across runs. Ended ones are dropped.
/// </summary>
public class CountDownManager
{
    public static CountDownManager Instance { get; private set; }

    private Dictionary<string, long> m_ends = new Dictionary<string, long>();

    public CountDownManager()
    {
        Instance = this;
    }

    public void Load()
    {
        m_ends.Clear();
        foreach (string item in DB.GetString("CountDowns").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = item.Split('=');
            // Each item splits at '='; an item with no '=' or a non-numeric end throws here, and a
            // repeated name keeps its last end.
            m_ends[parts[0]] = long.Parse(parts[1]);
        }
    }

    public void Update()
    {
        long now = GlobalVars.TimeNow.Ticks;
        List<string> ended = new List<string>();
        foreach (KeyValuePair<string, long> pair in m_ends)
        {
            if (pair.Value <= now)
            {
                ended.Add(pair.Key);
            }
        }
        if (ended.Count == 0)
        {
            return;
        }
        foreach (string name in ended)
        {
            m_ends.Remove(name);
        }
        List<string> items = new List<string>();
        foreach (KeyValuePair<string, long> pair in m_ends)
        {
            items.Add(pair.Key + "=" + pair.Value);
        }
        // For example, "a=100;b=200" with a ended is stored as "b=200"; when every entry has
        // ended, an empty string is stored.
        DB.SetString("CountDowns", string.Join(";", items.ToArray()));
    }
}
