using System.Collections.Generic;

/// <summary>
/// The tutorial steps of one stage and place (FtueManager.CurrentFtue).
/// </summary>
public class Ftue
{
    public List<FtueItem> Items = new List<FtueItem>();

    /// <summary>
    /// True when the window has a step to run once it shows.
    /// </summary>
    public bool HasPopWindowFtue(string prefabName)
    {
        return GetWindowFtue(prefabName, 0).Count > 0;
    }

    public List<FtueItem> GetWindowFtue(string prefabName, int type)
    {
        return Items.FindAll(i => i.Window == prefabName && i.Type == type);
    }
}
