using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The level engine: builds the playing stage on the game area, takes the player's moves, counts
/// the steps, goals and score and ends the level. The game state drives it: Init, PlayStartEffect,
/// then Update and FixedUpdate each frame.
/// </summary>
public class GameLogic
{
    public static GameLogic Singleton;

    public const int BlockCountX = 9;
    public const int BlockCountY = 9;
    public const float BLOCKWIDTH = 76f;
    // Time from the end of a level to its end window.
    public const float EndAnimTime = 1f;
    // Points for each piece eaten.
    public const int EatBlockScore = 10;

    // A copy of the stage being played; its StepLimit is the steps left.
    public StageData PlayingStageData;
    public int m_eatColorBombCount;
    public int m_eatOneStepTimeBomb;
    // Points won in the level so far.
    public int m_score;

    public GameArea m_gameArea;
    private GameTransporter m_transporter;
    private TGameFlow m_gameFlow = TGameFlow.EGameState_Start;
    private TGameFailReason m_failReason = TGameFailReason.Default;
    private bool m_bStageFinish;
    private bool m_bWin;
    private bool m_bPaused;
    // A step was used and the belts have not moved for it yet.
    private bool m_bStepMoved;
    private float m_endTime;
    private bool m_bEndShown;
    private float m_hideUITime = -1;
    private int m_undoStepLimit;
    private int m_undoScore;

    public GameLogic()
    {
        Singleton = this;
    }

    // Cell centres on the board, with y growing downward.
    public static float GetXPos(int x)
    {
        return (x - (BlockCountX - 1) / 2f) * BLOCKWIDTH;
    }

    public static float GetYPos(int x, int y)
    {
        return (y - (BlockCountY - 1) / 2f) * BLOCKWIDTH;
    }

    /// <summary>
    /// Builds the board of stage stageNum, or of GlobalVars.CurStageData for -1, on the game
    /// state's game area. Play starts with PlayStartEffect.
    /// </summary>
    public void Init(int stageNum)
    {
        if (stageNum > 0)
        {
            GlobalVars.CurStageNum = stageNum;
            GlobalVars.CurStageData = StageData.CreateStageData();
            GlobalVars.CurStageData.LoadCurrentStage();
        }
        PlayingStageData = JsonConvert.DeserializeObject<StageData>(JsonConvert.SerializeObject(GlobalVars.CurStageData));
        GameObject root = GameState.Instance.GameArea;
        root.SetActive(true);
        if (m_gameArea == null)
        {
            m_gameArea = new GameArea(root.transform);
            m_transporter = new GameTransporter(m_gameArea.m_gridSprites, m_gameArea.m_gridInstance);
        }
        ClearGame();
        m_failReason = TGameFailReason.Default;
        m_bStageFinish = false;
        m_bWin = false;
        m_bPaused = false;
        m_bStepMoved = false;
        m_bEndShown = false;
        m_hideUITime = -1;
        m_eatColorBombCount = 0;
        m_eatOneStepTimeBomb = 0;
        m_score = 0;
        m_gameArea.Init(PlayingStageData);
        ApplyStartItems();
        m_transporter.InitLogic();
        m_transporter.GeneratePortalGameObject();
    }

    public void PlayStartEffect()
    {
        m_gameFlow = TGameFlow.EGameState_Playing;
        m_transporter.SetFramedLoop(true);
        // An area opened at its blocker: its tip plays once, in the next level.
        if (GlobalVars.NeedPlayArearTip == 1)
        {
            PlayArearTip();
        }
    }

    // Time the area tip shows.
    private const float ArearTipTime = 2f;

    // The tip names the area of the stage; when it is over the flag is cleared (saved), and the
    // back key, ignored in levels while the flag is set, works again.
    private void PlayArearTip()
    {
        UIWindow tip = UIWindowManager.Singleton.CreateWindow<UIWindow>("UIArearTip");
        tip.GetChildComponent<UILabel>("Area").text = (MapController.Instance.GetMapAreaIndex(GlobalVars.CurStageNum) + 1).ToString();
        tip.ShowWindow();
        Timer.AddDelayFunc(ArearTipTime, () =>
        {
            tip.HideWindow();
            GlobalVars.NeedPlayArearTip = 0;
            DB.SetInt("NeedPlayArearTip", GlobalVars.NeedPlayArearTip);
        });
    }

    public void Update()
    {
        if (m_gameArea == null || m_bPaused)
        {
            return;
        }
        m_gameArea.Update();
        if (m_hideUITime >= 0 && m_gameArea.CurTime >= m_hideUITime)
        {
            m_hideUITime = -1;
            GameState.Instance.GameArea.SetActive(false);
        }
        if (m_gameFlow == TGameFlow.EGameState_Playing && m_gameArea.IsStable())
        {
            // Once the board settles after a step, the belts carry their pieces on once.
            if (m_bStepMoved)
            {
                m_bStepMoved = false;
                if (m_gameArea.MoveTransporters())
                {
                    return;
                }
            }
            if (IsAllCollected())
            {
                PlayEndGameAnim(true);
            }
            else if (PlayingStageData.StepLimit <= 0)
            {
                if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal)
                {
                    OfferPlayOn();
                }
                else
                {
                    PlayEndGameAnim(false);
                }
            }
            else if (!m_gameArea.HasMove())
            {
                // No swap makes a run and the board is not restored: the special window ends it.
                m_failReason = TGameFailReason.CanNotRestore;
                GameState.Instance.PopUpGameEndSpecialUI();
            }
        }
        else if (m_gameFlow == TGameFlow.EGameState_End && !m_bEndShown && m_gameArea.CurTime >= m_endTime + EndAnimTime)
        {
            m_bEndShown = true;
            // A level that ended for another reason has its windows opened by whoever ended it.
            if (m_failReason == TGameFailReason.Default)
            {
                // A challenge level won moves the challenge on; won or lost, its progress shows.
                if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge)
                {
                    ChallengeManager.CurrChallengeProgress += m_bWin ? 1 : 0;
                    GameState.Instance.PopUpChallengeStageUI();
                }
                else if (m_bWin)
                {
                    GameState.Instance.PopUpGameEndUI();
                }
                else if (FtueManager.Instance != null && FtueManager.Instance.IsFtueStage(GlobalVars.CurStageNum))
                {
                    PopUpFailedFtue();
                }
                else
                {
                    GameState.Instance.PopUpRetryUI(true);
                }
            }
        }
    }

    public void FixedUpdate()
    {
        if (m_gameArea != null && !m_bPaused)
        {
            m_gameArea.FixedUpdate();
        }
    }

    /// <summary>
    /// The player's move: swaps two neighbouring pieces. A swap that makes no run of three is put
    /// back and costs nothing; otherwise the runs are eaten and a step is used.
    /// </summary>
    public bool MoveBlock(Position from, Position to)
    {
        if (m_gameFlow != TGameFlow.EGameState_Playing || m_bPaused || !m_gameArea.IsStable() || PlayingStageData.StepLimit <= 0)
        {
            return false;
        }
        if (Mathf.Abs(from.x - to.x) + Mathf.Abs(from.y - to.y) != 1)
        {
            return false;
        }
        GameBlock a = m_gameArea.GetBlock(from);
        GameBlock b = m_gameArea.GetBlock(to);
        if (a == null || b == null || !a.SelectAble() || !b.SelectAble())
        {
            return false;
        }
        m_gameArea.SwapBlocks(from, to);
        bool eats = m_gameArea.FindRuns().Count > 0;
        m_gameArea.SwapBlocks(from, to);
        if (!eats)
        {
            return false;
        }
        m_gameArea.SaveUndo();
        m_undoStepLimit = PlayingStageData.StepLimit;
        m_undoScore = m_score;
        m_gameArea.SwapBlocks(from, to);
        m_gameArea.EatRuns();
        PlayingStageData.StepLimit--;
        m_bStepMoved = true;
        return true;
    }

    // Undoes the last move: the board, the counters, the score and the step.
    public void CtrlZ()
    {
        if (m_gameArea == null || !m_gameArea.Undo())
        {
            return;
        }
        PlayingStageData.StepLimit = m_undoStepLimit;
        m_score = m_undoScore;
        m_gameFlow = TGameFlow.EGameState_Playing;
        m_failReason = TGameFailReason.Default;
        m_bStageFinish = false;
        m_bWin = false;
        m_bStepMoved = false;
        m_bEndShown = false;
    }

    /// <summary>
    /// Out of steps in a normal level, the play-on offer (UIGameEndConfirm) shows with the first goal
    /// still open: five more steps for coins or for a video. Closing it loses the level.
    /// </summary>
    private void OfferPlayOn()
    {
        UIGameEndConfirm offer = UIWindowManager.Singleton.GetUIWindow<UIGameEndConfirm>();
        string videoId = GameEnviroment.Instance.CurSkin == SkinName.JellyJam ? "fiveMoves" : "";
        offer.SetVideoState(s_lastPlayOnVideoTime, 0, videoId);
        offer.SetButtonEvent(() =>
        {
            ResumeGame();
            PlayEndGameAnim(false);
        }, () =>
        {
            if (!PaymentManager.GetInstance().ConsumeCoins(UIWindowManager.Singleton.GetUIWindow<UIGameEnd>().CalcItemPrice()))
            {
                GameState.Instance.PopUpStoreUI();
                return;
            }
            DB.SetInt("HasPay5MoreStepWithMoney", 1);
            PlayOn();
        }, () => GlobalVars.Ads.ShowVideo(() =>
        {
            s_lastPlayOnVideoTime = Timer.GetSysTimeSinceStartUp();
            PlayOn();
        }, videoId));
        if (FestivalManager.Instance.isFestivalMode)
        {
            offer.ShowFestival();
        }
        for (int i = 0; i < PlayingStageData.CollectCount.Length && !FestivalManager.Instance.isFestivalMode; ++i)
        {
            if (PlayingStageData.CollectCount[i] > 0 && GetCollectRemain(i) > 0)
            {
                offer.ShowNormal(PlayingStageData.CollectColors[i], GetCollectRemain(i));
                break;
            }
        }
        GameState.Instance.PopUpWindow(offer);
    }

    // The last play-on video, on the system clock; 0 before the first.
    private static float s_lastPlayOnVideoTime;

    private void PlayOn()
    {
        PlayingStageData.StepLimit += 5;
        GameState.Instance.ClosePopUpWindow();
    }

    // A lost tutorial stage: try again starts it over at once (for a heart; with none the no-hearts
    // window opens), help shows how to play.
    private void PopUpFailedFtue()
    {
        UIFailedFTUE failed = UIWindowManager.Singleton.GetUIWindow<UIFailedFTUE>();
        failed.RestartFunc = () =>
        {
            GameState.Instance.ClosePopUpWindow();
            if (!HeartManager.CanUseHeart())
            {
                GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
                return;
            }
            HeartManager.EnterStage();
            Init(-1);
            PlayStartEffect();
        };
        failed.NeedHelpFunc = () => GameState.Instance.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UIHowToPlay>());
        GameState.Instance.PopUpWindow(failed);
    }

    // The boosters chosen in UIStageInfo: a free one costs nothing, another is taken from the bag
    // (none owned: not applied). Extra moves add five steps, the others put their piece on the board.
    private void ApplyStartItems()
    {
        PurchasedItem[] items = { PurchasedItem.ItemPreGame_PlusStep, PurchasedItem.ItemPreGame_AddEatColor, PurchasedItem.ItemPreGame_AddBomb };
        foreach (PurchasedItem item in items)
        {
            bool free = item == GlobalVars.FreeStartStageItem || (SubscribeManager.Instance.IsRewardItem() && item == SubscribeManager.Instance.RewardStageItem) ||
                (item == PurchasedItem.ItemPreGame_AddEatColor && ItemTimeLimitManager.Instance.IsItemLimitActive(item));
            if (!free && (System.Array.IndexOf(GlobalVars.StartStageItem, item) < 0 || !GameUserItemManager.Instance.UseItem(item, 1)))
            {
                continue;
            }
            if (item == PurchasedItem.ItemPreGame_PlusStep)
            {
                PlayingStageData.StepLimit += 5;
            }
            else
            {
                m_gameArea.PlaceSpecial(item == PurchasedItem.ItemPreGame_AddBomb ? TSpecialBlock.Bomb : TSpecialBlock.Rainbow);
            }
        }
        // The free one of the gift video is for one start.
        GlobalVars.FreeStartStageItem = PurchasedItem.None;
    }

    public void PauseGame()
    {
        m_bPaused = true;
    }

    public void ResumeGame()
    {
        m_bPaused = false;
    }

    public TGameFlow GetGameFlow()
    {
        return m_gameFlow;
    }

    public bool IsStageFinish()
    {
        return m_bStageFinish;
    }

    public TGameFailReason GetFailReason()
    {
        return m_failReason;
    }

    public void SetGameFailReason(TGameFailReason reason)
    {
        m_failReason = reason;
    }

    /// <summary>
    /// Ends the level and stops the belts. After EndAnimTime a win opens the game-end window and a
    /// loss for want of steps the retry window.
    /// </summary>
    public void PlayEndGameAnim(bool bWin = false)
    {
        m_gameFlow = TGameFlow.EGameState_End;
        m_bStageFinish = true;
        m_bWin = bWin;
        m_bEndShown = false;
        m_endTime = m_gameArea.CurTime;
        m_transporter.SetFramedLoop(false);
        // The collection pieces eaten in the level are added up, and the collect board shows the
        // count before and after.
        if (m_gameArea.CollectedCount > 0)
        {
            CollectionManager.Instance.CollectCount += m_gameArea.CollectedCount;
            m_gameArea.CollectedCount = 0;
            InGameNoticeManager.Instance.AddCollect();
        }
    }

    // Hides the board, at once or when the end animation is over.
    public void HideUI(bool bImmediately = false)
    {
        if (bImmediately)
        {
            GameState.Instance.GameArea.SetActive(false);
        }
        else
        {
            m_hideUITime = m_gameArea.CurTime + EndAnimTime;
        }
    }

    public void ClearGame()
    {
        if (m_gameArea == null)
        {
            return;
        }
        m_gameArea.Clear();
        m_transporter.Clear();
        m_gameFlow = TGameFlow.EGameState_Start;
    }

    /// <summary>
    /// The stars of the score: one for each of the stage's star scores reached, and at least one.
    /// </summary>
    public int GetStarCount()
    {
        int stars = 0;
        foreach (int starScore in PlayingStageData.StarScores)
        {
            if (m_score >= starScore)
            {
                stars++;
            }
        }
        return Mathf.Max(stars, 1);
    }

    public int GetCollectRemain(int index)
    {
        return m_gameArea.GetCollectRemain(index);
    }

    bool IsAllCollected()
    {
        for (int i = 0; i < PlayingStageData.CollectCount.Length; ++i)
        {
            if (PlayingStageData.CollectCount[i] > 0 && GetCollectRemain(i) > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The steps left and the goals still to collect, then the board one row a line: each cell is
    /// the first letter of its piece's colour and a mark ('*' special, '#' locked); ". " is an
    /// empty cell and "  " no cell. Cell (x, y) is the object "Cell_x_y".
    /// </summary>
    public string DumpBoard()
    {
        if (m_gameArea == null)
        {
            return string.Empty;
        }
        StringBuilder text = new StringBuilder("Steps " + PlayingStageData.StepLimit);
        for (int i = 0; i < PlayingStageData.CollectCount.Length; ++i)
        {
            if (PlayingStageData.CollectCount[i] > 0)
            {
                text.Append(" | " + PlayingStageData.CollectColors[i] + " " + GetCollectRemain(i));
            }
        }
        for (int y = 0; y < PlayingStageData.Grid.Length; ++y)
        {
            StringBuilder row = new StringBuilder();
            for (int x = 0; x < BlockCountX; ++x)
            {
                GameBlock block = m_gameArea.m_blocks[x, y];
                long flag = m_gameArea.m_gridDatas[x, y].flag;
                if (flag == 0)
                {
                    row.Append("  ");
                }
                else if (block == null)
                {
                    row.Append(". ");
                }
                else
                {
                    row.Append(block.color.ToString()[0]);
                    row.Append(block.special != TSpecialBlock.Normal ? '*' : (flag & (long)GridFlag.Locked) != 0 ? '#' : ' ');
                }
            }
            text.Append('\n').Append(row.ToString().TrimEnd());
        }
        return text.ToString();
    }
}
