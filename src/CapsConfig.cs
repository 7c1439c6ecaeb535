using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's configuration.
/// </summary>
public class CapsConfig
{
    public static CapsConfig Instance;

    // The items by their PurchasedItem number (table Config/GameItems).
    public static Dictionary<int, GameItemData> GameItems = new Dictionary<int, GameItemData>();
    // The stages played with the devil look (table Config/HardStages).
    public static List<HardStage> HardStages = new List<HardStage>();
    // The map's blockers in order (table Config/Blockers).
    public static List<BlockerData> Blockers = new List<BlockerData>();
    // The blockers of each map area.
    public static List<List<BlockerData>> MapBlockers = new List<List<BlockerData>>();
    // The stages of the game, and the last stage of each map area (table Config/Map).
    public static int TotalStageCount;
    public static int[] MapAreaEndStageArray = new int[0];

    // The gift bags of the store (table Config/GiftBags).
    public static List<GiftBag> GiftBags = new List<GiftBag>();

    // The pay-score change of each event and the bounds of the pay levels (table Config/PayScores).
    public Dictionary<PayScores, PayScoreData> PayScoresMap;

    public CapsConfig()
    {
        Instance = this;
        HardStages = new ConfigOperator().ReadTable("HardStages").ToObject<List<HardStage>>();
        PayScoresMap = new ConfigOperator().ReadTable("PayScores").ToObject<Dictionary<PayScores, PayScoreData>>();
        GiftBags = new ConfigOperator().ReadTable("GiftBags").ToObject<List<GiftBag>>();
        var map = new ConfigOperator().ReadTable("Map");
        TotalStageCount = map["TotalStageCount"].ToObject<int>();
        MapAreaEndStageArray = map["MapAreaEndStageArray"].ToObject<int[]>();
    }

    public void LoadItems()
    {
        GameItems = new ConfigOperator().ReadTable("GameItems").ToObject<List<GameItemData>>().ToDictionary(p => (int)p.Item);
    }

    public void LoadBlockerDatas()
    {
        Blockers = new ConfigOperator().ReadTable("Blockers").ToObject<List<BlockerData>>();
        MapBlockers = MapAreaEndStageArray.Select((end, i) => Blockers.FindAll(p => p.Stage <= end && (i == 0 || p.Stage > MapAreaEndStageArray[i - 1]))).ToList();
    }

    /// <summary>
    /// The stage's hard-stage entry, or null when it is not a hard stage.
    /// </summary>
    public static HardStage GetHardStage(int stageNum)
    {
        return HardStages.Find(p => p.StageNum == stageNum);
    }

    public static int GetItemPrice(PurchasedItem item)
    {
        return GameItems[(int)item].Price;
    }

    // Names of the effects played where pieces are eaten.
    public static string EatEffect = "EatEffect";
    public static string BombEatEffect = "BombEatEffect";
    public static string RainbowEatEffect = "RainbowEatEffect";
    public static string WenXingEatEffect = "WenXingEatEffect";

    // The level's speed (1 normal); reset on entering the map or a level.
    public float GameSpeed = 1f;
    // The challenge opens once this stage is reached.
    public int OpenChallengeStageNum = 20;

    /// <summary>
    /// The store's gift bags, as the bought flags (LocalUser.HasBuyGiftBags) index them.
    /// </summary>
    public void LoadOldGiftBag()
    {
        GiftBags = new ConfigOperator().ReadTable("GiftBags").ToObject<List<GiftBag>>();
    }
}
