using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The tutorials: steps read from Resources/Config/Ftue.json; the current stage's steps for the
/// map or the level are the CurrentFtue. A finished step is saved in DB "FtueFinished" and
/// does not run again.
/// </summary>
public class FtueManager
{
    public static FtueManager Instance { get; private set; }

    public Ftue CurrentFtue;
    // True while the tutorial window is raised over the other windows.
    public bool UIOnTop;

    private static List<FtueItem> m_items;

    public FtueManager()
    {
        Instance = this;
        InitFtue();
    }

    public static bool IsNeedReload()
    {
        return m_items == null;
    }

    public void InitFtue()
    {
        TextAsset text = Resources.Load("Config/Ftue") as TextAsset;
        m_items = text == null ? new List<FtueItem>() : JsonConvert.DeserializeObject<List<FtueItem>>(text.text);
    }

    public bool HasFtue()
    {
        return CurrentFtue != null;
    }

    /// <summary>
    /// The steps of the current stage for the place, not yet finished; none leaves no tutorial.
    /// </summary>
    public void LoadStageFtue(FtueType where)
    {
        List<FtueItem> items = m_items.FindAll(i => i.Stage == GlobalVars.CurStageNum && i.Where == where && !IsFinished(i));
        CurrentFtue = items.Count == 0 ? null : new Ftue { Items = items };
    }

    // The stage has tutorial steps in the level, finished or not.
    public bool IsFtueStage(int stage)
    {
        return m_items.Exists(i => i.Stage == stage && i.Where == FtueType.Game);
    }

    public void ChangeUIParent(bool bOnTop)
    {
        UIOnTop = bOnTop;
    }

    public static bool IsFinished(FtueItem item)
    {
        return ("," + DB.GetString("FtueFinished") + ",").Contains("," + item.Text + ",");
    }

    public void Finish(FtueItem item)
    {
        DB.SetString("FtueFinished", DB.GetString("FtueFinished") + "," + item.Text);
        if (CurrentFtue != null)
        {
            CurrentFtue.Items.Remove(item);
            if (CurrentFtue.Items.Count == 0)
            {
                CurrentFtue = null;
            }
        }
    }
}
