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
    // When the last heart video was watched (ticks of the clock).
    public long LastWatchHeartVideoTick;

    // How likely the player is to pay, changed by events; PayScoresCountArray counts each event.
    public float PayScore = 15f;
    public int[] PayScoresCountArray = new int[25];

    // Null until InitStatisticsData has read the saved statistics; the start-up waits for them.
    public GameStatistics GameStatistics;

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

    // The stage chosen on the map, from 1.
    public int CurStageNum = 1;
    public int[] RiddleScores = new int[0];
    // Gift bags bought, by their index (old and new tables).
    public int[] HasBuyGiftBags = new int[100];
    public int[] HasBuyNewGiftBags = new int[100];
    public int NeedMoveHeadToNextStage;
    public int StageFTUEFinished;
    public int Reputation;
    public int Sentiment;
    public int SentimentChance;
    public int ChallengeTakePetCount;
    // When the last video of each kind was watched (ticks of the clock).
    public long LastWatchChallengeVideoTick;
    public long LastWatchFreeCoinsVideoTick;
    public int RemoveADS;
    public string FreeItems = "";
    public int VipStartDay;
    public int VipRewardedDay;
    public int VipGetRewardDay;
    public int DailyGetRewardDay;
    public int DailyRewardedDay;
    // How hard the player finds the game, changed by events; HardScoresCountArray counts each.
    public float HardScore = 15f;
    public int[] HardScoresCountArray = new int[25];
    // The A/B test of the in-app purchases: coins used and levels failed by stage range.
    public int IAPTest_UseCoinsIn1_15;
    public int IAPTest_UseCoinsIn16_30;
    public int IAPTest_UseCoinsIn31_40;
    public int IAPTest_FailedCount1_15;
    public int IAPTest_FailedCount16_30;
    public int IAPTest_StepChange;
    public bool IAPTest_HideAd;
    public int TotalStep;
    public int[] HasPassedChallenge = new int[5];
    // Days of the year: the last start, the last server login, the challenge list opened and the
    // challenge started (-1: never).
    public int LastLoginDay;
    public int LastLoginToServerDay;
    public int LastOpenChallengeUIDay = -1;
    public int LastClickChallengeStartDay = -1;
    public int LoginCountToday;

    // Days in a row the game was started, kept as "ContinuousLoginCount".
    public int ContinuousLoginCount
    {
        get { return DB.GetInt("ContinuousLoginCount"); }
        set { DB.SetInt("ContinuousLoginCount", value); }
    }

    public void SumStars()
    {
        TotalStar = 0;
        foreach (int star in StageStars)
        {
            TotalStar += star;
        }
    }

    /// <summary>
    /// The saved statistics, or new ones when there are none ("").
    /// </summary>
    public void InitStatisticsData(string data)
    {
        GameStatistics = data == "" ? new GameStatistics() : Newtonsoft.Json.JsonConvert.DeserializeObject<GameStatistics>(data);
    }

    /// <summary>
    /// The event's change from the table Config/HardScores is added and saved.
    /// </summary>
    public void ChangeHardScore(HardScores score)
    {
        HardScore += new ConfigOperator().ReadTable("HardScores")[score.ToString()].ToObject<float>();
        HardScoresCountArray[(int)score]++;
        DB.SetFloat("HardScore", HardScore);
        DB.SetIntArray("HardScoresCountArray", HardScoresCountArray);
    }

    /// <summary>
    /// True on the first call of the day with the name; the names are kept in "EveryDayFlag",
    /// which a new day clears.
    /// </summary>
    public bool CheckEveryDayFlag(string name)
    {
        string flags = DB.GetString("EveryDayFlag");
        if (("," + flags + ",").Contains("," + name + ","))
        {
            return false;
        }
        DB.SetString("EveryDayFlag", flags + "," + name);
        return true;
    }
}
