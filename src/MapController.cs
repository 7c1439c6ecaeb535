using System;

/// <summary>
/// The map: its areas (CapsConfig.MapAreaEndStageArray gives each area's last stage), the area
/// shown, and the blockers (gates) between stage blocks, which open one after another.
/// </summary>
public class MapController
{
    public static MapController Instance;

    public int CurrentMapIndex;

    public MapController()
    {
        Instance = this;
    }

    /// <summary>
    /// The area that holds the stage (stages count from 1); stages past the last area are in it.
    /// </summary>
    public int GetMapAreaIndex(int stage)
    {
        for (int i = 0; i < CapsConfig.MapAreaEndStageArray.Length; i++)
        {
            if (stage <= CapsConfig.MapAreaEndStageArray[i])
            {
                return i;
            }
        }
        return CapsConfig.MapAreaEndStageArray.Length - 1;
    }

    /// <summary>
    /// The stage's place in its area, from 0.
    /// </summary>
    public int GetIndexFromStageNum(int stage)
    {
        int area = GetMapAreaIndex(stage);
        return stage - 1 - (area == 0 ? 0 : CapsConfig.MapAreaEndStageArray[area - 1]);
    }

    /// <summary>
    /// Shows the area; bForce shows it again when it is already shown.
    /// </summary>
    public void ChangeMapArea(int area, bool bForce = false)
    {
        if (area != CurrentMapIndex || bForce)
        {
            CurrentMapIndex = area;
        }
    }

    /// <summary>
    /// Scrolls the map to the stage, in its area.
    /// </summary>
    public void MoveToStage(int stage)
    {
        ChangeMapArea(GetMapAreaIndex(stage));
    }

    /// <summary>
    /// A click on a stage opens its info; 0 stands for the stage already chosen.
    /// </summary>
    public void OnStageClicked(int stage)
    {
        if (stage > 0)
        {
            GlobalVars.CurStageNum = stage;
        }
        LoginState.Instance.PopUpStageInfo();
    }

    /// <summary>
    /// True when the player's next stage is the first of an area.
    /// </summary>
    public bool IsAreaFirstStage()
    {
        return Array.IndexOf(CapsConfig.MapAreaEndStageArray, LocalUser.Current.StageAvailableCount - 1) >= 0;
    }

    /// <summary>
    /// Opens the blocker GlobalVars.CurBlockerIndex: the blockers before it and it are open
    /// ("UnlockedBlockers" counts them).
    /// </summary>
    public void UnlockBlocker()
    {
        DB.SetInt("UnlockedBlockers", Math.Max(DB.GetInt("UnlockedBlockers"), GlobalVars.CurBlockerIndex + 1));
    }

    /// <summary>
    /// The gate on the map becomes the first blocker still closed.
    /// </summary>
    public void RefreshPortals()
    {
        GlobalVars.CurBlockerIndex = DB.GetInt("UnlockedBlockers");
    }
}
