/*
 * Drives the game through Harness command scripts and checks the board and the windows it shows.
 * Enter opens the map, clicks a stage, lets a test edit GlobalVars.CurStageData, then presses
 * Play. Board checks read GameLogic's m_blocks grid and the DumpBoard text, whose first line
 * carries the steps and goal counts. The longer tests prepare saved data with StartTests.NewData
 * and StartTests.Save, run one whole script with StartTests.Play, split its printed output on
 * "[OverLayWindow]" to see which windows each show step found, and read the saved prefs back.
 * Moves turns compact move codes into drag-and-wait commands.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The board and the level engine, in a level entered from the map as the player enters it; moves
// are the start's drags.
public class BoardTests
{
    // The stage's level, its stage data changed first if asked (as UIStageInfo loaded it).
    internal static void Enter(int stage, Action<StageData> change = null)
    {
        // Only stages after the first pass a setup action, which sets the StageAvailableCount key
        // to the stage number before the map opens; stage 1 passes null instead.
        Harness.Map(stage > 1 ? () => DB.SetInt("StageAvailableCount", stage) : null);
        Harness.Run("click Map/Stage" + stage);
        // The edit runs after the stage is clicked and before Play is pressed, so the level is
        // built from the edited stage data.
        change?.Invoke(GlobalVars.CurStageData);
        Harness.Run("click UIStageInfo/PlayBtn;wait 2");
    }

    /// <summary>
    /// The grid is indexed x first, then y, in the same order as the x_y in cell names such as
    /// Cell_4_3.
    /// </summary>
    static GameBlock Block(int x, int y) { return GameLogic.Singleton.m_gameArea.m_blocks[x, y]; }
    static string Board() { return GameLogic.Singleton.DumpBoard(); }

    [Fact]
    public void BoardIsBuiltFromTheStage()
    {
        Enter(3);
        // Stage 3 starts with 15 steps, 12 red and 1 bomb to collect, and the dump's second line
        // is the top board row.
        Assert.StartsWith("Steps 15 | Red 12 | Bomb 1\nP G B Y P G B\n", Board());
        Assert.Equal("Item1", Block(0, 0).m_blockSprite.spriteName);
        Assert.Equal("Bomb5", Block(2, 3).m_blockSprite.spriteName);
        Assert.Equal(BlockState.Locked, Block(2, 6).CurState);
        // Cells are numbered 0 to 6 on each axis, so Cell_6_6 is the last cell of the 7 by 7 grid.
        Assert.NotNull(Engine.FindByPathTail("GameArea/Grid/Cell_6_6"));

        Enter(2);
        Assert.NotNull(Engine.FindByPathTail("Transporter1_3_4"));
        Assert.NotNull(Engine.FindByPathTail("TransporterSideLeft_0_4"));
        Assert.Null(Engine.FindByPathTail("Transporters/TransporterAnim1"));
    }

    [Fact]
    public void ABoardWithNoMoveEndsInTheSpecialWindow()
    {
        // Each row and column runs through the five colours, so no swap makes a run.
        Enter(1, s =>
        {
            // Worked example: a cell's colour is (x + 2y) % 5 + 1, so row 0 is "1 2 3 4 5 1 2" and
            // row 1 is "3 4 5 1 2 3 4"; each row shifts the colours by two.
            for (int y = 0; y < 7; ++y)
                s.Grid[y] = string.Join(" ", new[] { 0, 1, 2, 3, 4, 5, 6 }.Select(x => (x + 2 * y) % 5 + 1));
        });
        // The level only needs a short wait to find that no move is left and open the end window.
        Harness.Run("wait 0.5");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIGameEndSpecial>());
        Assert.Equal(TGameFailReason.CanNotRestore, GameLogic.Singleton.GetFailReason());
    }

    [Fact]
    public void CtrlZUndoesTheLastMove()
    {
        Enter(1);
        string before = Board();
        // The wait lets the board settle before the undo, so CtrlZ has to restore the dump taken
        // before the drag.
        Harness.Run("drag Cell_4_3 Cell_5_3;wait 2");
        GameLogic.Singleton.CtrlZ();
        Assert.Equal(before, Board());
    }

    [Fact]
    public void ARunOfFourEatsAllFour()
    {
        Enter(1);
        // No wait follows the drag, so the header is checked right after the move is counted: one
        // step used and 11 red left.
        Harness.Run("drag Cell_3_5 Cell_3_6");
        Assert.StartsWith("Steps 19 | Red 11", Board());
    }

    [Fact]
    public void AnEatenLockedPieceLosesItsLockAndStays()
    {
        Enter(3);
        // The object reference is kept so the test can check that the same block, and not a new
        // one, still sits at (2,6).
        GameBlock locked = Block(2, 6);
        Harness.Run("drag Cell_4_6 Cell_5_6");
        // From the stage 3 header of Steps 15 | Red 12, one drag must leave 14 steps and 10 red.
        Assert.StartsWith("Steps 14 | Red 10", Board());
        Harness.Run("wait 0.5");
        Assert.Same(locked, Block(2, 6));
        Assert.Equal(BlockState.Normal, locked.CurState);
    }

    [Fact]
    public void ASpecialCountsForItsOwnGoal()
    {
        Enter(3);
        Harness.Run("drag Cell_4_3 Cell_5_3");
        // The same drag on stage 3 also takes the bomb goal from 1 to 0.
        Assert.StartsWith("Steps 14 | Red 10 | Bomb 0", Board());
    }

    [Fact]
    public void APortalFeedsItsExitFromItsEntry()
    {
        Enter(2);
        // The block at the portal entry (0,6) has to be the very object found at the exit (6,0)
        // once the board settles.
        GameBlock entry = Block(0, 6);
        Harness.Run("drag Cell_5_0 Cell_5_1;wait 2");
        Assert.Same(entry, Block(6, 0));
    }

    [Fact]
    public void BeltsCarryTheirPiecesOnAfterAStep()
    {
        Enter(2);
        // Row 4 carries the belt: after one step, the block at the end (6,4) wraps round to (0,4),
        // and the first block moves on to (1,4).
        GameBlock last = Block(6, 4);
        GameBlock first = Block(0, 4);
        Harness.Run("drag Cell_1_2 Cell_2_2;wait 2");
        Assert.Same(last, Block(0, 4));
        Assert.Same(first, Block(1, 4));
    }

    [Fact]
    public void AWinKeepsTheBetterScoreAndTheBetterStarsEachSavedAndRanked()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 13);
            DB.SetIntArray("StageScores", new[] { 700 });
            DB.SetIntArray("StageStars", new[] { 1 });
        });
        // Worked example: the saved best is 700 points and 1 star, and this win scores 600 with 2
        // stars, so the better score (700) and the better stars (2) must both be kept.
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click Map/Stage1;click UIStageInfo/PlayBtn;wait 2;" + StartTests.WinStage1
            + "wait 3;show;click UIGameEnd/NextBtn;wait 1;show;click Map/Stage1;wait 1;show");
        // Only the text from the first end window onward is checked; if that window never shows,
        // IndexOf gives -1 and Substring throws.
        string after = output.Substring(output.IndexOf("[UIGameEnd]"));
        Assert.Contains("Score = 600", after);
        Assert.Contains("Stars = 2", after);
        Assert.Contains("Stage1 : Star2", after);
        Assert.Contains("Score1 = 700", after);
        // StageScores keeps only the stored 700 and StageStars now starts with 2 for the first
        // stage.
        Assert.Equal("700", (string)StartTests.Prefs(data)["StageScores"]);
        Assert.StartsWith("2,0", (string)StartTests.Prefs(data)["StageStars"]);
    }

    // Moves as "xyXY" (cell x_y to cell X_Y), each followed by the time the board takes to settle.
    internal static string Moves(string moves)
    {
        // Worked example: "5262" becomes "drag Cell_5_2 Cell_6_2;wait 2;". Each code must be four
        // single-digit characters split by single spaces; a shorter code or a double space makes
        // m[..] throw.
        return string.Concat(moves.Split(' ').Select(m => "drag Cell_" + m[0] + "_" + m[1] + " Cell_" + m[2] + "_" + m[3] + ";wait 2;"));
    }

    // Stage 12 wants a bomb, which no move makes: its steps run out and closing the offer loses it.
    internal const string LoseStage12 = "wait 1;click UILogin/StartBtn;click Map/Stage12;click UIStageInfo/PlayBtn;wait 2;";
    /// <summary>
    /// Fifteen moves, then the offer is closed; it is meant to follow LoseStage12 in one script.
    /// </summary>
    internal static readonly string LostStage12 = Moves("5262 5051 2122 0001 5262 3132 2232 2021 3031 4142 5051 2021 4041 1121 2122")
        + "click UIGameEndConfirm/ButtonClose;wait 3;";

    /// <summary>
    /// Worked example: Saved(12) stores 12 stages available and 11 finished; `more` runs after
    /// these, so it can add keys or overwrite them.
    /// </summary>
    internal static string Saved(int stage, Action more = null)
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", stage);
            DB.SetInt("FinishedStageCount", stage - 1);
            more?.Invoke();
        });
        return data;
    }

    [Fact]
    public void B4_LostLevelFillsThePiggyThenTheRetryWhoseBackGoesToTheMap()
    {
        // The piggy starts at 1950, and losing adds 50, so both the window and the saved prefs
        // must show 2000.
        string data = Saved(12, () => DB.SetInt("PiggyCoin", 1950));
        string output = StartTests.Play(data, LoseStage12 + LostStage12 + "show;click UIPiggyEffect/OkBtn;wait 1;show;back;wait 1;show");
        // Carriage returns are dropped so the multi-line match holds whatever line endings the
        // output uses.
        Assert.Contains("[UIPiggyEffect]\n  AddCoin = +50\n  PiggyCoin = 2000", output.Replace("\r", ""));
        Assert.Equal(2000, (int)StartTests.Prefs(data)["PiggyCoin"]);
        // Both windows must appear, with the piggy window printed before the retry window.
        Assert.True(output.IndexOf("[UIPiggyEffect]") < output.IndexOf("[UIRetry]"));
        // The last overlay dump, taken after the back key, must show the map with the retry window
        // gone.
        string last = output.Substring(output.LastIndexOf("[OverLayWindow]"));
        Assert.Contains("[Map]", last);
        Assert.DoesNotContain("[UIRetry]", last);
    }

    [Fact]
    public void B7_AreaTipPlaysOnceAfterAnUnlockAndTheBackKeyWorksAgain()
    {
        // Twenty stages at 3 stars each ("3,3,...,3") with stage 21 open is the state in which the
        // blocker can be cleared.
        string data = Saved(21, () => DB.SetString("StageStars", string.Join(",", Enumerable.Repeat(3, 20))));
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;click Map/Blocker;click UIBlockComplete/ConfirmBtn;wait 1;"
            + "click Map/Stage21;click UIStageInfo/PlayBtn;wait 1;show;back;wait 3;show;back;wait 2;show;click Map/Stage21;click UIStageInfo/PlayBtn;wait 1;show");
        // Index 0 holds what was printed before the first marker, so shown[1] is the first show
        // step's dump, shown[2] the second, and so on.
        string[] shown = output.Split("[OverLayWindow]");
        Assert.Contains("[UIArearTip]\n  Area = 2", shown[1].Replace("\r", ""));
        // The back key during the tip is ignored; after it the untouched level goes to the map.
        Assert.Contains("[UIGameHead]", shown[2]);
        Assert.Contains("[Map]", shown[3]);
        Assert.DoesNotContain("[UIArearTip]", shown[4]);
        // Once the tip has played, the NeedPlayArearTip key is saved as 0, which is why it does
        // not come back in shown[4].
        Assert.Equal(0, (int)StartTests.Prefs(data)["NeedPlayArearTip"]);
    }

    [Fact]
    public void B8_AfterAWinAtStage20TheChallengeListComesAfterTheDailyPopUpAndTheGiftBag()
    {
        // Starts from a save with stage 20 open and 19 finished, then plays 16 moves that win it.
        string output = StartTests.Play(Saved(20), "wait 1;click UILogin/StartBtn;click Map/Stage20;click UIStageInfo/PlayBtn;wait 2;"
            + Moves("5051 4041 0414 1222 4656 5262 4243 0001 2131 1121 4142 2030 4041 5152 3242 2434")
            + "wait 3;click UIGameEnd/NextBtn;wait 1;show;back;wait 4;show;click UIGift/Normal/CancelBtn;wait 2;show");
        string[] shown = output.Split("[OverLayWindow]");
        // The first pop-up may be either the daily rewards or the activity draw; the order check
        // rests on the gift bag and challenge list that follow.
        Assert.True(shown[1].Contains("[UIDailyRewards]") || shown[1].Contains("[UIActivityDraw]"));
        Assert.Contains("[UIGift]", shown[2]);
        Assert.Contains("[UIChallengeList]", shown[3]);
    }
}
