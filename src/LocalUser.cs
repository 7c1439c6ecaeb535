/// <summary>
/// The player's saved state.
/// </summary>
public class LocalUser
{
    public static LocalUser Current = new LocalUser();

    private int m_coins;

    // The highest stage open to the player, from 1.
    public int StageAvailableCount { get; set; }

    public int Coins
    {
        get { return m_coins; }
        set
        {
            m_coins = value;
            DB.SetInt("Coins", value);
        }
    }

    // Stars won per stage and per riddle sub-level (index = number - 1).
    public int[] StageStars = new int[0];
    public int[] RiddleStars = new int[0];

    // When the last gift video was started (ticks of the clock).
    public long LastWatchGiftTick;

    // How likely the player is to pay, changed by events; PayScoresCountArray counts each event.
    public float PayScore = 15f;
    public int[] PayScoresCountArray = new int[25];

    public GameStatistics GameStatistics = new GameStatistics();

    /// <summary>
    /// The event's score change from CapsConfig.PayScoresMap, plus extra, is added and saved.
    /// </summary>
    public void ChangePayScore(PayScores score, int extra = 0)
    {
        PayScore += CapsConfig.Instance.PayScoresMap[score].val + extra;
        PayScoresCountArray[(int)score]++;
        DB.SetFloat("PayScore", PayScore);
        DB.SetIntArray("PayScoresCountArray", PayScoresCountArray);
    }

    public PayLevel GetPayLevel()
    {
        var map = CapsConfig.Instance.PayScoresMap;
        if (PayScore > map[PayScores.PayerScore].val)
        {
            return PayLevel.Payer;
        }
        if (PayScore > map[PayScores.PayTrenderScore].val)
        {
            return PayLevel.PayTrender;
        }
        if (PayScore > map[PayScores.NormalScore].val)
        {
            return PayLevel.Normal;
        }
        return PayLevel.Free;
    }

    // Stages finished, from 0.
    public int FinishedStageCount;

    // The stars of all stages.
    public int TotalStar;

    // Best score per stage (index = stage - 1).
    public int[] StageScores = new int[0];

    // The head picture: a number for a built-in one, or a link.
    public string LocalHead = "1";

    // The name chosen by the player; empty until one is chosen.
    public string DisplayName = "";

    // The current mission, from 0.
    public int CurMissionProgress;

    /// <summary>
    /// True until the player has chosen a name (needed before adding friends).
    /// </summary>
    public bool NeedChangeName()
    {
        return string.IsNullOrEmpty(DisplayName);
    }

    public string GetDisplayName()
    {
        return NeedChangeName() ? "Guest" : DisplayName;
    }

    // Pet points (CP), spent on the pets.
    public int PetPoint;
}
