/*
 * Runs one board: its cells, the pieces on them and the rules that move and remove pieces. The
 * constructor finds the templates once. Init lays out a stage from StageData with a seeded random,
 * and Update then advances each frame in a fixed order: finish eats, drop when nothing is being
 * eaten, eat runs when the board is stable, and finally place every piece. EatingBlockCount and
 * DropingBlockCount are the shared state that gates these phases. SaveUndo and Undo snapshot and
 * restore the cells, pieces and counters for one step back. Pieces are pooled in m_freeBlocks
 * rather than destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One board: its cells, the pieces on them (GameBlock), the eat counters and the game clock.
/// Each frame it finishes eaten pieces, drops pieces into empty cells (a portal feeds its exit
/// cell from its entry cell), fills cells with nothing above them with new random pieces, and
/// eats each run of three or more of one colour.
/// </summary>
public class GameArea
{
    // A delayed spawn entry.
    public class DelyGen
    {
        /// <summary>
        /// The special to spawn and the cell flag it carries.
        /// </summary>
        public TSpecialBlock genSpecial;
        public GridFlag genFlag;
    }

    public class GridData
    {
        /// <summary>
        /// Cell flags from the stage; zero means there is no cell here, so nothing is made, dropped
        /// into or fed from it.
        /// </summary>
        public long flag;
        public int noActionStep;
    }

    public class SpecialConfig
    {
        // A special that changes its look when eaten instead of leaving does not count.
        public bool changeSkin;
    }

    public class SpecialCounter
    {
        public SpecialConfig config = new SpecialConfig();
        public int currentCount;
        public int dropDownCount;
        public int destoryCount;
        public int nut1;
        public int nut2;

        public SpecialCounter Clone()
        {
            // MemberwiseClone is shallow, so a clone shares config with the original and copies
            // only the counts.
            return (SpecialCounter)MemberwiseClone();
        }
    }

    public class GameCounter
    {
        public int currentCount;
        public int totalDestoryCount;

        public GameCounter Clone()
        {
            return (GameCounter)MemberwiseClone();
        }
    }

    public const float EatTime = 0.2f;
    public const float DropTime = 0.1f;
    /// <summary>
    /// Both lock bits together; FinishEat clears both at once.
    /// </summary>
    const long LockFlags = (long)GridFlag.Locked | (long)eExtendFlag.eExtend_LockState;

    public float CurTime;
    public int DropingBlockCount;
    public int EatingBlockCount;
    // Pieces of the collection colour eaten while the Christmas event runs, not yet added to
    // CollectionManager.CollectCount.
    public int CollectedCount;
    /// <summary>
    /// All per-cell arrays are indexed [x, y], with y growing downwards on screen.
    /// </summary>
    public GridData[,] m_gridDatas = new GridData[GameLogic.BlockCountX, GameLogic.BlockCountY];
    public GameBlock[,] m_blocks = new GameBlock[GameLogic.BlockCountX, GameLogic.BlockCountY];
    public GridSprites[,] m_gridSprites = new GridSprites[GameLogic.BlockCountX, GameLogic.BlockCountY];
    // Template of a cell; the cells are made beside it and are named "Cell_x_y".
    public GameObject m_gridInstance;

    private StageData m_stageData;
    private System.Random m_random;
    private SpecialCounter[] m_specialCounters;
    private GameCounter[] m_gameCounters;
    private List<GameBlock> m_freeBlocks = new List<GameBlock>();
    private Dictionary<GameObject, Position> m_cellPositions = new Dictionary<GameObject, Position>();

    // The board before the last move, for CtrlZ.
    private LogicBlock[,] m_undoBlocks;
    private long[,] m_undoFlags;
    private SpecialCounter[] m_undoSpecialCounters;
    private GameCounter[] m_undoGameCounters;

    public GameArea(Transform root)
    {
        // Fixed child paths under root; a missing one throws here. The piece templates are static
        // on GameBlock, so the most recently built area sets them for all.
        GameBlock.m_capInstance = root.Find("Blocks/BlockTemplate").gameObject;
        GameBlock.m_colorBomb = root.Find("Blocks/ColorBomb").gameObject;
        m_gridInstance = root.Find("Grid/CellTemplate").gameObject;
        for (int x = 0; x < GameLogic.BlockCountX; ++x)
        {
            for (int y = 0; y < GameLogic.BlockCountY; ++y)
            {
                m_gridDatas[x, y] = new GridData();
            }
        }
    }

    public void Init(StageData stageData)
    {
        m_stageData = stageData;
        // A seeded random makes the same stage seed give the same starting colours, refill colours
        // and start-booster cells.
        m_random = new System.Random(stageData.Seed);
        CurTime = 0;
        DropingBlockCount = 0;
        EatingBlockCount = 0;
        CollectedCount = 0;
        m_undoBlocks = null;
        // One counter per special kind and one per colour up to ColorBubble, so counters are
        // indexed by the enum value.
        m_specialCounters = new SpecialCounter[Enum.GetValues(typeof(TSpecialBlock)).Length];
        for (int i = 0; i < m_specialCounters.Length; ++i)
        {
            m_specialCounters[i] = new SpecialCounter();
        }
        // GetGameCounter indexes this array by colour, so a colour above ColorBubble would be out
        // of range.
        m_gameCounters = new GameCounter[(int)TBlockColor.ColorBubble + 1];
        for (int i = 0; i < m_gameCounters.Length; ++i)
        {
            m_gameCounters[i] = new GameCounter();
        }
        // Rows top-down, so the cells to the left and above are set before a random colour is
        // chosen.
        for (int y = 0; y < GameLogic.BlockCountY; ++y)
        {
            for (int x = 0; x < GameLogic.BlockCountX; ++x)
            {
                m_gridDatas[x, y].flag = stageData.GridFlags[x, y];
                m_gridDatas[x, y].noActionStep = 0;
                if (m_gridDatas[x, y].flag == 0)
                {
                    continue;
                }
                CreateCell(x, y);
                TBlockColor color = stageData.BlockColors[x, y];
                if (color == TBlockColor.None)
                {
                    // A stage colour of None means the colour is picked at random without making a
                    // run.
                    color = InitColor(x, y);
                }
                CreateBlock(x, y, color, stageData.Specials[x, y]).InitLockState(m_gridDatas[x, y].flag);
            }
        }
    }

    public SpecialCounter GetSpecialCounter(TSpecialBlock special)
    {
        return m_specialCounters[(int)special];
    }

    public GameCounter GetGameCounter(TBlockColor color)
    {
        return m_gameCounters[(int)color];
    }

    public GameBlock GetBlock(Position pos)
    {
        return m_blocks[pos.x, pos.y];
    }

    // Nothing is being eaten or dropping.
    public bool IsStable()
    {
        return EatingBlockCount == 0 && DropingBlockCount == 0;
    }

    public void Update()
    {
        // Order matters: eats finish first, drops only start once no piece is still being eaten,
        // runs are searched only on a stable board, and positions are set last so they match this
        // frame's state.
        CurTime += Time.deltaTime;
        foreach (GameBlock block in m_blocks)
        {
            if (block == null)
            {
                continue;
            }
            block.Update();
            if (block.IsEating() && CurTime >= block.m_eatStartTime + block.EatDuration)
            {
                FinishEat(block);
            }
        }
        if (EatingBlockCount == 0)
        {
            DropDown();
        }
        if (IsStable())
        {
            EatRuns();
        }
        foreach (GameBlock block in m_blocks)
        {
            if (block != null)
            {
                PlaceBlock(block);
            }
        }
    }

    public void FixedUpdate()
    {
        foreach (GameBlock block in m_blocks)
        {
            if (block != null)
            {
                block.FixedUpdate();
            }
        }
    }

    // Goal slot index still to collect: its count less the pieces of its kind eaten so far.
    public int GetCollectRemain(int index)
    {
        // For example, a goal of 20 with 12 plain pieces and 3 goal-coloured specials eaten leaves
        // 5; eating more than the goal still gives 0.
        TBlockColor goal = m_stageData.CollectColors[index];
        int eaten = GetGameCounter(goal).totalDestoryCount;
        foreach (TSpecialBlock special in Enum.GetValues(typeof(TSpecialBlock)))
        {
            if (special != TSpecialBlock.Normal && GameUitil.GetBlockColor(special) == goal)
            {
                eaten += GetSpecialCounter(special).destoryCount;
            }
        }
        return Mathf.Max(0, m_stageData.CollectCount[index] - eaten);
    }

    public void SwapBlocks(Position a, Position b)
    {
        // Both cells must hold a piece; an empty cell throws on the x assignment below.
        GameBlock blockA = m_blocks[a.x, a.y];
        GameBlock blockB = m_blocks[b.x, b.y];
        m_blocks[a.x, a.y] = blockB;
        m_blocks[b.x, b.y] = blockA;
        blockA.x = b.x;
        blockA.y = b.y;
        blockB.x = a.x;
        blockB.y = a.y;
        PlaceBlock(blockA);
        PlaceBlock(blockB);
    }

    // Pieces in rows or columns of three or more of one colour. Locked pieces match too.
    public List<GameBlock> FindRuns()
    {
        List<GameBlock> runs = new List<GameBlock>();
        // dir 0 scans rows along x, dir 1 scans columns along y; start marks the first piece of
        // the current same-colour stretch.
        for (int dir = 0; dir < 2; ++dir)
        {
            int lines = dir == 0 ? GameLogic.BlockCountY : GameLogic.BlockCountX;
            int length = dir == 0 ? GameLogic.BlockCountX : GameLogic.BlockCountY;
            for (int line = 0; line < lines; ++line)
            {
                int start = 0;
                for (int i = 1; i <= length; ++i)
                {
                    GameBlock first = dir == 0 ? m_blocks[start, line] : m_blocks[line, start];
                    // At i == length, next is null, which ends the last stretch of the line.
                    // Example row R R R G G: at i=3, G breaks the stretch, 3 - 0 >= 3, so cells
                    // 0..2 are added and start becomes 3; at i=5 the stretch is only 2, so nothing
                    // is added.
                    GameBlock next = i == length ? null : (dir == 0 ? m_blocks[i, line] : m_blocks[line, i]);
                    if (IsMatchable(first) && IsMatchable(next) && first.color == next.color)
                    {
                        continue;
                    }
                    for (int k = start; i - start >= 3 && k < i; ++k)
                    {
                        GameBlock block = dir == 0 ? m_blocks[k, line] : m_blocks[line, k];
                        // A piece in both a row run and a column run, such as the corner of an L,
                        // is listed once.
                        if (!runs.Contains(block))
                        {
                            runs.Add(block);
                        }
                    }
                    start = i;
                }
            }
        }
        return runs;
    }

    // Some swap of two neighbouring pieces that can be moved makes a run.
    public bool HasMove()
    {
        for (int x = 0; x < GameLogic.BlockCountX; ++x)
        {
            for (int y = 0; y < GameLogic.BlockCountY; ++y)
            {
                for (int d = 0; d < 2; ++d)
                {
                    // d=0 tries the right neighbour and d=1 the one below, so each adjacent pair
                    // is tried once.
                    int nx = x + 1 - d, ny = y + d;
                    if (nx >= GameLogic.BlockCountX || ny >= GameLogic.BlockCountY || m_blocks[x, y] == null || m_blocks[nx, ny] == null ||
                        !m_blocks[x, y].SelectAble() || !m_blocks[nx, ny].SelectAble())
                    {
                        continue;
                    }
                    // The trial swap is undone straight away; the second swap also moves the
                    // transforms back, so the board is left as found.
                    SwapBlocks(new Position(x, y), new Position(nx, ny));
                    bool eats = FindRuns().Count > 0;
                    SwapBlocks(new Position(x, y), new Position(nx, ny));
                    if (eats)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // A start booster: a random plain piece that can be moved becomes the special.
    public void PlaceSpecial(TSpecialBlock special)
    {
        List<GameBlock> plain = new List<GameBlock>();
        foreach (GameBlock block in m_blocks)
        {
            if (block != null && block.special == TSpecialBlock.Normal && block.SelectAble())
            {
                plain.Add(block);
            }
        }
        // Needs at least one movable plain piece; with none, indexing the empty list throws. It
        // draws from the board's random, so later refill colours shift too.
        GameBlock chosen = plain[m_random.Next(plain.Count)];
        chosen.special = special;
        chosen.RefreshBlockSprite();
    }

    public bool EatRuns()
    {
        List<GameBlock> runs = FindRuns();
        foreach (GameBlock block in runs)
        {
            // Only pieces of the first collection colour count, and only while the Christmas event
            // is active.
            if (block.color == CollectionManager.Instance.CollectColor[0] && FestivalManager.Instance.christmasActivity.IsActive)
            {
                CollectedCount++;
            }
            // Every piece of every run is eaten and scores GameLogic.EatBlockScore, so a
            // five-piece run scores five times as much as a three-piece one.
            block.Eat(0);
            GameLogic.Singleton.m_score += GameLogic.EatBlockScore;
            block.EnableAndPlayAnim(GameUitil.GetEatAnimStr(block.special));
            // The piece's eat particle and sound, where it stood (AddPartile takes y growing down).
            FlyEffectManager.Singleton.AddPartile(GameUitil.GetEatEffectStr(block.special), GameUitil.GetEatAudioStr(block.special), (int)GameLogic.GetXPos(block.x), (int)GameLogic.GetYPos(block.x, block.y), block.m_blockTransform.parent);
        }
        return runs.Count > 0;
    }

    // Every piece on a running belt moves on to the next cell, all at once. True if any moved.
    public bool MoveTransporters()
    {
        List<GameBlock> blocks = new List<GameBlock>();
        List<Portal> portals = new List<Portal>();
        // All entries are emptied before any piece is placed, so with belts A→B and B→C the piece
        // leaving B is taken before A's piece lands there.
        foreach (Portal portal in m_stageData.TransporterFromMap.Values)
        {
            GameBlock block = m_blocks[portal.from.x, portal.from.y];
            if (portal.bStoped || block == null)
            {
                continue;
            }
            blocks.Add(block);
            portals.Add(portal);
            m_blocks[portal.from.x, portal.from.y] = null;
        }
        for (int i = 0; i < blocks.Count; ++i)
        {
            blocks[i].x = portals[i].to.x;
            blocks[i].y = portals[i].to.y;
            m_blocks[blocks[i].x, blocks[i].y] = blocks[i];
            // The piece slides from the belt's entry cell, as it does in DropDown.
            StartMove(blocks[i], portals[i].from);
        }
        return blocks.Count > 0;
    }

    public void SaveUndo()
    {
        m_undoBlocks = new LogicBlock[GameLogic.BlockCountX, GameLogic.BlockCountY];
        m_undoFlags = new long[GameLogic.BlockCountX, GameLogic.BlockCountY];
        for (int x = 0; x < GameLogic.BlockCountX; ++x)
        {
            for (int y = 0; y < GameLogic.BlockCountY; ++y)
            {
                m_undoFlags[x, y] = m_gridDatas[x, y].flag;
                if (m_blocks[x, y] != null)
                {
                    // LogicBlock copies the piece's state, so later changes to the live piece do
                    // not reach the snapshot.
                    m_undoBlocks[x, y] = new LogicBlock();
                    m_undoBlocks[x, y].Copy(m_blocks[x, y]);
                }
            }
        }
        m_undoSpecialCounters = Array.ConvertAll(m_specialCounters, c => c.Clone());
        m_undoGameCounters = Array.ConvertAll(m_gameCounters, c => c.Clone());
    }

    // Puts the board back as SaveUndo found it. False when there is nothing to undo.
    public bool Undo()
    {
        if (m_undoBlocks == null)
        {
            return false;
        }
        for (int x = 0; x < GameLogic.BlockCountX; ++x)
        {
            for (int y = 0; y < GameLogic.BlockCountY; ++y)
            {
                if (m_blocks[x, y] != null)
                {
                    // Every live piece goes back to the pool before the snapshot is rebuilt, so
                    // nothing from after the move remains.
                    RecycleBlock(m_blocks[x, y]);
                }
                m_gridDatas[x, y].flag = m_undoFlags[x, y];
            }
        }
        for (int x = 0; x < GameLogic.BlockCountX; ++x)
        {
            for (int y = 0; y < GameLogic.BlockCountY; ++y)
            {
                if (m_undoBlocks[x, y] != null)
                {
                    // Created blank, then Copy overwrites it with the saved piece's state.
                    GameBlock block = CreateBlock(x, y, TBlockColor.None, TSpecialBlock.Normal);
                    block.Copy(m_undoBlocks[x, y]);
                    block.RefreshBlockSprite();
                }
            }
        }
        // The saved counter arrays become the live ones, and m_undoBlocks is cleared, so only one
        // step can be undone until SaveUndo runs again.
        m_specialCounters = m_undoSpecialCounters;
        m_gameCounters = m_undoGameCounters;
        // Every piece was just recreated, so no eat or drop can still be running.
        EatingBlockCount = 0;
        DropingBlockCount = 0;
        m_undoBlocks = null;
        return true;
    }

    public void Clear()
    {
        for (int x = 0; x < GameLogic.BlockCountX; ++x)
        {
            for (int y = 0; y < GameLogic.BlockCountY; ++y)
            {
                if (m_blocks[x, y] != null)
                {
                    // Pieces go back to m_freeBlocks, so the next Init reuses them.
                    RecycleBlock(m_blocks[x, y]);
                }
                if (m_gridSprites[x, y] != null)
                {
                    m_gridSprites[x, y].DestoryLayers();
                    m_gridSprites[x, y] = null;
                }
                m_gridDatas[x, y].flag = 0;
            }
        }
        m_cellPositions.Clear();
        m_undoBlocks = null;
    }

    void CreateCell(int x, int y)
    {
        GameObject cell = UnityEngine.Object.Instantiate(m_gridInstance);
        // For example, x=3, y=5 gives "Cell_3_5".
        cell.name = "Cell_" + x + "_" + y;
        cell.transform.parent = m_gridInstance.transform.parent;
        cell.transform.localScale = Vector3.one;
        cell.transform.localPosition = CellPosition(x, y);
        cell.SetActive(true);
        GridSprites grid = new GridSprites();
        grid.trans = cell.transform;
        grid.layer0 = cell.GetComponent<UISprite>();
        m_gridSprites[x, y] = grid;
        // Lets OnDropCell turn both the target and the dragged object back into board positions.
        m_cellPositions[cell] = new Position(x, y);
        // A piece dragged from one cell and dropped on a neighbour is the player's move.
        UIEventListener.Get(cell).onDrop = OnDropCell;
    }

    void OnDropCell(GameObject cell, GameObject dragged)
    {
        Position from;
        // A dragged object that is not one of this board's cells is ignored.
        if (m_cellPositions.TryGetValue(dragged, out from))
        {
            GameLogic.Singleton.MoveBlock(from, m_cellPositions[cell]);
        }
    }

    GameBlock CreateBlock(int x, int y, TBlockColor color, TSpecialBlock special)
    {
        GameBlock block;
        if (m_freeBlocks.Count > 0)
        {
            // Takes the most recently freed piece; Reset clears its old state before it is reused.
            block = m_freeBlocks[m_freeBlocks.Count - 1];
            m_freeBlocks.RemoveAt(m_freeBlocks.Count - 1);
        }
        else
        {
            block = new GameBlock();
        }
        block.m_myArea = this;
        block.Reset();
        block.x = x;
        block.y = y;
        block.color = color;
        block.special = special;
        block.EatDuration = EatTime;
        block.RefreshBlockSprite();
        block.SetVisible(true);
        // Replaces whatever this cell held without recycling it.
        m_blocks[x, y] = block;
        PlaceBlock(block);
        return block;
    }

    void RecycleBlock(GameBlock block)
    {
        // Uses the piece's own x and y, so they must match the cell it occupies.
        m_blocks[block.x, block.y] = null;
        block.SetVisible(false);
        m_freeBlocks.Add(block);
    }

    // A random colour that makes no run with the two cells to the left or the two above.
    TBlockColor InitColor(int x, int y)
    {
        List<TBlockColor> colors = new List<TBlockColor>();
        // Colour values run from 1 to ColorCount. With at least three colours, at most two are
        // ruled out, so the list is never empty; for example, with four colours, the two cells to
        // the left both 2 and the two above both 3, the choice is between 1 and 4.
        for (int c = 1; c <= m_stageData.ColorCount; ++c)
        {
            TBlockColor color = (TBlockColor)c;
            if (x >= 2 && SameColor(x - 1, y, color) && SameColor(x - 2, y, color))
            {
                continue;
            }
            if (y >= 2 && SameColor(x, y - 1, color) && SameColor(x, y - 2, color))
            {
                continue;
            }
            colors.Add(color);
        }
        return colors[m_random.Next(colors.Count)];
    }

    bool SameColor(int x, int y, TBlockColor color)
    {
        return m_blocks[x, y] != null && m_blocks[x, y].color == color;
    }

    static bool IsMatchable(GameBlock block)
    {
        // Moving and eating pieces end a run, as do empty cells and colourless pieces.
        return block != null && (block.CurState == BlockState.Normal || block.CurState == BlockState.Locked) &&
            block.color != TBlockColor.None;
    }

    // An eaten piece leaves its cell; on a locked cell only the lock goes and the piece stays.
    void FinishEat(GameBlock block)
    {
        EatingBlockCount--;
        GridData grid = m_gridDatas[block.x, block.y];
        if ((grid.flag & LockFlags) != 0)
        {
            // The piece stays in its cell, goes back to Normal and is not recycled.
            grid.flag &= ~LockFlags;
            block.CurState = BlockState.Normal;
            block.RefreshBlockSprite();
            return;
        }
        RecycleBlock(block);
    }

    // One cell of fall per pass: each empty cell takes the piece from its feeder cell (the cell
    // above, or the entry of a portal that ends here) or, with no feeder, a new random piece.
    // A landed piece that does not fall on comes to rest.
    void DropDown()
    {
        bool falling = false;
        foreach (GameBlock block in m_blocks)
        {
            if (block != null && block.CurState == BlockState.Moving)
            {
                // A fall lasts DropTime; a piece past it is marked MovingEnd, and while any piece
                // is still mid-fall no new falls start.
                if (CurTime >= block.DropingStartTime + DropTime)
                {
                    block.CurState = BlockState.MovingEnd;
                }
                else
                {
                    falling = true;
                }
            }
        }
        if (falling)
        {
            return;
        }
        HashSet<GameBlock> moved = new HashSet<GameBlock>();
        // Bottom row first, so a cell emptied by its piece falling is refilled from above later in
        // the same pass.
        for (int y = GameLogic.BlockCountY - 1; y >= 0; --y)
        {
            for (int x = 0; x < GameLogic.BlockCountX; ++x)
            {
                if (m_gridDatas[x, y].flag == 0 || m_blocks[x, y] != null)
                {
                    continue;
                }
                Position from = GetFeeder(x, y);
                GameBlock block;
                if (from == null)
                {
                    // A cell with no feeder gets a new random piece, which slides in from the
                    // position one row above it, off the board when y is 0.
                    block = CreateBlock(x, y, (TBlockColor)(m_random.Next(m_stageData.ColorCount) + 1), TSpecialBlock.Normal);
                    from = new Position(x, y - 1);
                }
                else
                {
                    block = m_blocks[from.x, from.y];
                    // The moved set stops a piece from falling two cells in one pass, for example
                    // into a portal's entry and then on to its exit.
                    if (block == null || !block.IsDropDownAble() || moved.Contains(block))
                    {
                        continue;
                    }
                    m_blocks[from.x, from.y] = null;
                    m_blocks[x, y] = block;
                    block.x = x;
                    block.y = y;
                }
                StartMove(block, from);
                moved.Add(block);
            }
        }
        // A piece that stopped and was not moved again comes to rest and leaves the drop count;
        // one that fell on keeps its single count, because StartMove adds only for a piece not
        // already dropping.
        foreach (GameBlock block in m_blocks)
        {
            if (block != null && block.CurState == BlockState.MovingEnd && !moved.Contains(block))
            {
                block.CurState = BlockState.Normal;
                DropingBlockCount--;
            }
        }
    }

    void StartMove(GameBlock block, Position from)
    {
        if (!block.IsDroping())
        {
            DropingBlockCount++;
        }
        block.droppingFrom = from;
        block.DropingStartTime = CurTime;
        block.CurState = BlockState.Moving;
    }

    Position GetFeeder(int x, int y)
    {
        Portal portal;
        // A portal ending here feeds this cell even when there is a cell above it.
        if (m_stageData.PortalToMap.TryGetValue(new Position(x, y).ToInt(), out portal))
        {
            return portal.from;
        }
        // With no cell above, the cell is fed new pieces.
        if (y > 0 && m_gridDatas[x, y - 1].flag != 0)
        {
            return new Position(x, y - 1);
        }
        return null;
    }

    static Vector3 CellPosition(int x, int y)
    {
        // y is negated so higher rows sit higher on screen.
        return new Vector3(GameLogic.GetXPos(x), -GameLogic.GetYPos(x, y), 0);
    }

    // A falling piece slides from the cell it left; the knock-back offset goes on top.
    void PlaceBlock(GameBlock block)
    {
        Vector3 pos = CellPosition(block.x, block.y);
        if (block.CurState == BlockState.Moving && block.droppingFrom != null)
        {
            // The blend is the elapsed part of DropTime; with DropTime 0.1 and 0.05 elapsed, the
            // piece is halfway, and Vector3.Lerp clamps past the end.
            pos = Vector3.Lerp(CellPosition(block.droppingFrom.x, block.droppingFrom.y), pos, (CurTime - block.DropingStartTime) / DropTime);
        }
        // The impact offset is added last, so a knock-back shows on a resting piece and on a
        // falling one.
        block.m_blockTransform.localPosition = pos + (Vector3)block.m_impactMove;
    }
}
