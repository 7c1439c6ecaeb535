using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One stage, read from Resources/Stages/Stage&lt;n&gt;: the step limit, up to 4 goals, the three
/// star scores, the board and its portals and belts.
/// Grid holds one string per row, cells split by spaces: "#" is a hole, otherwise a colour digit
/// (0 = random), then "L" for a locked cell and ":Name" for a special piece, e.g. "5L" or "3:Bomb".
/// </summary>
public class StageData
{
    public int LoadedStageNum;
    public int StepLimit;
    public int ColorCount = 6;
    public int Seed;
    public int[] CollectCount = new int[4];
    public TBlockColor[] CollectColors = new TBlockColor[4];
    public int[] StarScores = new int[3];
    public int TimeBombCountDown;
    public int MinBeeCount;
    public Dictionary<int, int> BigGridsMap = new Dictionary<int, int>();
    public string[] Grid = new string[0];
    public List<Portal> Portals = new List<Portal>();

    // Built from Grid and Portals; the maps are keyed by Position.ToInt() of to, to and from.
    [JsonIgnore] public long[,] GridFlags = new long[GameLogic.BlockCountX, GameLogic.BlockCountY];
    [JsonIgnore] public TBlockColor[,] BlockColors = new TBlockColor[GameLogic.BlockCountX, GameLogic.BlockCountY];
    [JsonIgnore] public TSpecialBlock[,] Specials = new TSpecialBlock[GameLogic.BlockCountX, GameLogic.BlockCountY];
    [JsonIgnore] public Dictionary<int, Portal> PortalToMap = new Dictionary<int, Portal>();
    [JsonIgnore] public Dictionary<int, Portal> TransporterToMap = new Dictionary<int, Portal>();
    [JsonIgnore] public Dictionary<int, Portal> TransporterFromMap = new Dictionary<int, Portal>();

    public static StageData CreateStageData()
    {
        return new StageData();
    }

    public void LoadCurrentStage()
    {
        TextAsset stage = Resources.Load("Stages/Stage" + GlobalVars.CurStageNum) as TextAsset;
        JsonConvert.PopulateObject(stage.text, this);
        LoadedStageNum = GlobalVars.CurStageNum;
    }

    /// <summary>
    /// The riddle sub-level being played, from Resources/Stages/Riddle&lt;riddle id&gt;.
    /// </summary>
    public void LoadCurrentRiddleStage()
    {
        TextAsset stage = Resources.Load("Stages/Riddle" + RiddleManager.Singleton.GetCurrentRiddleId()) as TextAsset;
        JsonConvert.PopulateObject(stage.text, this);
    }

    /// <summary>
    /// The festival's current stage, from the file its stage table names under Resources/Stages.
    /// </summary>
    public void LoadCurrentFestivalStage()
    {
        FestivalManager festival = FestivalManager.Instance;
        TextAsset stage = Resources.Load("Stages/" + festival.CurrentActivity.GetActivityStage(festival.GetCurrentStageId() - 1)) as TextAsset;
        JsonConvert.PopulateObject(stage.text, this);
    }

    [OnDeserialized]
    void OnLoaded(StreamingContext context)
    {
        for (int y = 0; y < Grid.Length; ++y)
        {
            string[] cells = Grid[y].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int x = 0; x < cells.Length; ++x)
            {
                if (cells[x] == "#")
                {
                    continue;
                }
                string[] parts = cells[x].Split(':');
                GridFlags[x, y] = (long)GridFlag.Available;
                if (parts[0].Contains("L"))
                {
                    GridFlags[x, y] |= (long)GridFlag.Locked;
                }
                BlockColors[x, y] = (TBlockColor)(parts[0][0] - '0');
                if (parts.Length > 1)
                {
                    Specials[x, y] = (TSpecialBlock)System.Enum.Parse(typeof(TSpecialBlock), parts[1]);
                }
            }
        }
        foreach (Portal portal in Portals)
        {
            if (portal.flag == PortalTransportFlag.Pair)
            {
                PortalToMap[portal.to.ToInt()] = portal;
            }
            else
            {
                TransporterToMap[portal.to.ToInt()] = portal;
                TransporterFromMap[portal.from.ToInt()] = portal;
            }
        }
    }
}
