/*
 * Holds the rule-side state of one board block: position, color, special type, hit and countdown
 * counters, and a lifecycle state. A subclass adds the visuals through the empty virtual hooks.
 * Most state changes go through the CurState property, which touches the owning area's grid when a
 * block starts moving. Eat moves a block into the eating state once and updates the area's
 * counters on that first call. Reset clears the fields for reuse and Copy duplicates most of them.
 */
using System;
using UnityEngine;

[System.Flags]
public enum eExtendFlag
{
    /// <summary>
    /// Bit 30 is an extra lock flag read by InitLockState alongside GridFlag.Locked.
    /// </summary>
    eExtend_LockState = (1<<30),
};

public class LogicBlock
{
    /// <summary>
    /// Index of the stage goal slot this block counts toward, or -1 for none. The subclass fills it
    /// in when refreshing its sprite.
    /// </summary>
    public int CollectIndex = -1;
    #region virtual
    public virtual void EnableAndPlayAnim(string animName) { }
    public virtual void RefreshBlockSprite() { }
    public virtual void SetEatEffect(string effectName, string audioName = null, string animName = null) { }
    public virtual void SetDepth(int depth) { }
    public virtual void EmitAttachedParticle() { }
    public virtual void SetVisible(bool val) { }
    public virtual void ResetMove() { }
    public virtual void StopAnim() { }
    #endregion
    #region 运行时临时数据
    public HitType hitBy;
    #endregion

    /// <summary>
    /// Owning area. CurState, Eat and the counter updates read it, so it must be set before they
    /// run.
    /// </summary>
    public GameArea m_myArea;

    #region real data
    protected TBlockColor m_color;
    #endregion
    public int x;
    public int y;

    protected BlockState m_curState = BlockState.Normal;
    public int specialHitCount = 0;
    public int WaitingStep;//专属数据，用于存放步骤数等信息
    public float m_eatStartTime;
    public bool m_bEatByGenSpecial;
    public bool HasBeenHit = false;
    public bool IsRealEat = false;
    public TSpecialBlock special = TSpecialBlock.Normal;
    public TSpecialBlock saveSpecial = TSpecialBlock.Normal;
    public TBlockColor saveColor = TBlockColor.None;
    public int saveSpecialHitCount = 0;
    public float EatDuration;

    public int TimeBombCountDown = 0;

    public Position droppingFrom = null;
    public float DropingStartTime = 0;

    // 走动生成器
    public int x_move = 0;
    public int y_move = 0;

    public bool HasBeenCollected = false;

    #region 间接吃方块
    public bool IndirectionEat = false;
    #endregion

    public int nutIndex = 0;

    // 一行炸弹
    public Position eatLinePos;
    public int hittingCount = 0;
    public bool IsJetBlock = false;

    /// <summary>
    /// Copies the rule state from another block. Position (x, y), hitBy, HasBeenCollected,
    /// saveSpecialHitCount, eatLinePos and hittingCount are not copied. The state is written to
    /// m_curState directly, so the CurState setter's grid side effect does not run.
    /// </summary>
    public void Copy(LogicBlock block)
    {
        this.m_color = block.m_color;
        this.m_curState = block.m_curState;
        this.specialHitCount = block.specialHitCount;
        this.WaitingStep = block.WaitingStep;
        this.m_eatStartTime = block.m_eatStartTime;
        this.m_bEatByGenSpecial = block.m_bEatByGenSpecial;
        this.HasBeenHit = block.HasBeenHit;
        this.special = block.special;
        this.saveSpecial = block.saveSpecial;
        this.saveColor = block.saveColor;
        this.EatDuration = block.EatDuration;
        this.TimeBombCountDown = block.TimeBombCountDown;
        this.droppingFrom = block.droppingFrom;
        this.DropingStartTime = block.DropingStartTime;
        this.x_move = block.x_move;
        this.y_move = block.y_move;
        this.IndirectionEat = block.IndirectionEat;
        this.nutIndex = block.nutIndex;
        this.specialHitCount = block.specialHitCount;
        this.IsRealEat = block.IsRealEat;
        this.CollectIndex = block.CollectIndex;
        this.IsJetBlock = block.IsJetBlock;
    }

    /// <summary>
    /// Either lock bit in the grid flag locks the block, but a block already eating is left eating.
    /// </summary>
    public void InitLockState(long flag)
    {
        if ((flag & (long)GridFlag.Locked) > 0)
        {
            if (CurState != BlockState.Eating)
            {
                CurState = BlockState.Locked;
            }
        }
        if ((flag & (long)eExtendFlag.eExtend_LockState) > 0)
        {
            if (CurState != BlockState.Eating)
            {
                CurState = BlockState.Locked;
            }
        }
    }

    public bool IsEating()
    {
        return CurState == BlockState.Eating;
    }

    /// <summary>
    /// MovingEnd counts both as dropping and as able to drop again.
    /// </summary>
    public bool IsDroping()
    {
        return CurState == BlockState.Moving || CurState == BlockState.MovingEnd;
    }

    public bool IsDropDownAble()
    {
        return CurState == BlockState.Normal || CurState == BlockState.MovingEnd;
    }

    /// <summary>
    /// Only Normal-state blocks can be selected, and the three virus types never can.
    /// </summary>
    public bool SelectAble()
    {
        if (CurState != BlockState.Normal || special == TSpecialBlock.Virus || special == TSpecialBlock.FissionVirus || special == TSpecialBlock.SuperVirus)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Setting Moving clears noActionStep for the grid cell at this block's x and y, so x and y
    /// must be valid indices into m_myArea.m_gridDatas at that moment. No other state touches the
    /// grid.
    /// </summary>
    public BlockState CurState
    {
        set
        {
            if (value != BlockState.Normal)
            {
                if (value == BlockState.Moving)
                {
                    m_myArea.m_gridDatas[this.x, this.y].noActionStep = 0;
                }
            }
            m_curState = value;
        }
        get
        {
            return m_curState;
        }
    }

    public TBlockColor color
    {
        get { return m_color; }//get
        set { m_color = value; }//set
    }

    //重设自己
    public virtual void Reset()
    {
        specialHitCount = 0;
        WaitingStep = 0;
        m_bEatByGenSpecial = false;
        HasBeenHit = false;
        IndirectionEat = false;
        special = TSpecialBlock.Normal;
        CurState = BlockState.Normal;
        saveSpecial = TSpecialBlock.Normal;
        saveColor = TBlockColor.None;
        color = TBlockColor.None;
        m_eatStartTime = 0;
        hitBy = HitType.None;
        nutIndex = 0;
        TimeBombCountDown = 0;
        IsRealEat = false;
        x_move = 0;
        y_move = 0;
        x = 0;
        y = 0;
        hittingCount = 0;
        IsJetBlock = false;
    }

    //方块被吃
    public virtual void Eat(float delay = 0)
    {
        if (CurState == BlockState.Eating)
        {
            if (m_eatStartTime > (m_myArea.CurTime + delay))
            {
                m_eatStartTime = m_myArea.CurTime + delay;
            }
            return;
        }

        // 目标为冻结块的就先不减了
        if (CurState != BlockState.Locked && !m_myArea.GetSpecialCounter(special).config.changeSkin)
        {
            //添加目标数量
            if (special != TSpecialBlock.Normal)
            {
                // A nut lowers its nut1 or nut2 count according to nutIndex and also lowers the
                // shared special counts.
                if (special == TSpecialBlock.Nut)
                {
                    if (nutIndex == 1)
                    {
                        m_myArea.GetSpecialCounter(special).nut1--;
                    }
                    if (nutIndex == 2)
                    {
                        m_myArea.GetSpecialCounter(special).nut2--;
                    }
                }
                m_myArea.GetSpecialCounter(special).currentCount--;
                m_myArea.GetSpecialCounter(special).dropDownCount--;
                m_myArea.GetSpecialCounter(special).destoryCount++;
            }
            else
            {
                m_myArea.GetGameCounter(color).currentCount--;
                m_myArea.GetGameCounter(color).totalDestoryCount++;
            }
        }

        // Leaving a drop for Eating takes this block out of the area's dropping count before the
        // state changes.
        if (IsDroping())
        {
            m_myArea.DropingBlockCount--;
        }

        CurState = BlockState.Eating;
        m_myArea.EatingBlockCount++;
        m_eatStartTime = m_myArea.CurTime + delay;
    }
}
