/*
 * Builds the on-screen side of one game-board block on top of the rule state held by LogicBlock.
 * The constructor clones a shared prefab, and RefreshBlockSprite maps the current special type,
 * color, hit count and countdown onto sprite names, overlays and a collect-goal slot. Eat adds
 * achievement tallies after the base class has done the board accounting. AddImpact and Update
 * together run a short bounce offset. EmitAttachedParticle and FixedUpdate hand pooled particles
 * back and forth, and Reset returns the pooled object to a clean look under a fresh id.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBlock : LogicBlock
{
    #region static var
    /// <summary>
    /// Shared counter across every block: each Reset increments it and takes the new value as that
    /// block's id.
    /// </summary>
    public static int CurBlockID = 0;
    /// <summary>
    /// Prefab cloned by every constructor, so it must be assigned before the first GameBlock is
    /// created or Instantiate has nothing to copy.
    /// </summary>
    public static GameObject m_capInstance = null;
    /// <summary>
    /// Optional prefab for the animated rainbow look. When it is null, RefreshBlockSprite falls
    /// back to the plain "Rainbow" sprite.
    /// </summary>
    public static GameObject m_colorBomb = null;
    #endregion

    #region member

    /// <summary>
    /// Set only in Reset from CurBlockID, so it stays 0 until the first Reset and then changes on
    /// every reuse.
    /// </summary>
    protected int m_id = 0;
    /// <summary>
    /// Lazily created child of the block sprite that shows the animated rainbow. It is created at
    /// most once per block and afterwards only shown or hidden.
    /// </summary>
    private GameObject m_rainbow = null;


    //反弹碰撞的偏移
    public Vector2 m_impactMove;
    //反弹碰撞初始速度
    public Vector2 m_impactMoveSpeed;
    //反弹碰撞加速度
    public Vector2 m_impactMoveAcc;
    //开始反弹碰撞的时间
    public float m_impactStartTime;
    //反弹碰撞结束时间
    public float m_impactEndTime;
    //反弹碰撞初始位置
    public Vector2 m_impactStartPos;

    public bool DisplayHp = false;
    public bool EatProgressAdded = false;

    public float m_winkstartTime;

    public string EatAnimationName;
    public string EatEffectName;
    public string EatAudio;

    public float m_dropDownStartTime;
    // 动画
    public Animation m_animation;

    //显示元件
    public UISprite m_blockSprite;//方块
    public NumberDrawer m_hp;//定时棒血量
    public UISprite m_eye;
    public FramedSprite m_eyeAnim;
    private FramedSprite m_megrimAnim;
    public UISprite m_shadowSprite;
    public UISprite m_mirrorSprite;
    public Transform m_blockTransform;
    public UISprite m_addColorSprite;
    public UISprite m_frontImg;
    public ParticleSystem m_attachParticle;
    /// <summary>
    /// Absolute time on m_myArea.CurTime after which FixedUpdate returns m_attachParticle to the
    /// pool.
    /// </summary>
    public float m_attachParticleRecycleTime;
    public ParticleSystem m_attachParticle2;
    /// <summary>
    /// Recycle time carried over from m_attachParticleRecycleTime when EmitAttachedParticle shifts
    /// the first particle into this second slot.
    /// </summary>
    public float m_attachParticleRecycleTime2;
    public string m_attachedParticleName;

    public GameObject m_timeBombWaringEffect;
    /// <summary>
    /// Reset sets this to -1.
    /// </summary>
    public int m_invisibleBeforeY;
    #endregion

    #region constructor/destructor
    /// <summary>
    /// The clone starts inactive under the prefab's own parent at unit scale, and SetVisible turns
    /// it on later. Each child lookup ("Block", "HP", "Eye", "Megrim", "BombWarning", "AddColor",
    /// "Shadow", "FrontImg") expects that child to exist in the prefab. Overlays such as AddColor,
    /// FrontImg and the bomb warning start hidden.
    /// </summary>
    public GameBlock()
        : base()
    {
        // 拷贝预置
        GameObject instance = GameObject.Instantiate(m_capInstance);
        instance.SetActive(false);
        instance.transform.parent = m_capInstance.transform.parent;
        instance.transform.localScale = new Vector3(1, 1, 1);

        m_blockTransform = instance.transform;
        m_blockSprite = m_blockTransform.FindComponent<UISprite>("Block");
        m_hp = m_blockTransform.FindComponent<NumberDrawer>("HP");
        m_eye = m_blockTransform.FindComponent<UISprite>("Eye");
        m_eyeAnim = m_eye.GetComponent<FramedSprite>();
        m_megrimAnim = m_blockTransform.FindComponent<FramedSprite>("Megrim");
        if (GameEnviroment.Instance.CurSkin == SkinName.CookieBlast)
        {
            // Under the CookieBlast skin the countdown number sits 5 units lower.
            m_hp.transform.LocalPositionY(-5);
        }
        m_timeBombWaringEffect = UIToolkits.FindChild(m_blockTransform, "BombWarning").gameObject;
        m_timeBombWaringEffect.SetActive(false);
        m_animation = m_blockTransform.FindComponent<Animation>();
        m_addColorSprite = m_blockSprite.transform.Find("AddColor").GetComponent<UISprite>();
        m_addColorSprite.gameObject.SetActive(false);
        m_shadowSprite = m_blockSprite.transform.Find("Shadow").GetComponent<UISprite>();
        m_frontImg = m_blockSprite.transform.Find("FrontImg").GetComponent<UISprite>();
        m_frontImg.gameObject.SetActive(false);
        m_blockSprite.transform.localScale = Vector3.one;
        m_blockSprite.transform.localPosition = Vector3.zero;
    }
    #endregion

    #region set/get
    public int ID
    {
        get { return m_id; }
    }
    #endregion

    /// <summary>
    /// Only the main block sprite's depth is changed; child sprites keep their own.
    /// </summary>
    public override void SetDepth(int depth)
    {
        m_blockSprite.depth = depth;
    }

    public override void EnableAndPlayAnim(string animName)
    {
        if (string.IsNullOrEmpty(animName))
            return;

        m_animation.enabled = true;
        // The clip is queued and starts after the clips already playing have completed, with a 0.1
        // second cross-fade. It does not cut them off. A null or empty name returns before the
        // Animation component is enabled.
        m_animation.CrossFadeQueued(animName, 0.1f, QueueMode.CompleteOthers);
    }

    public override void StopAnim()
    {
        if (m_animation != null)
        {
            m_animation.Stop();
        }
    }

    public override void SetEatEffect(string effectName, string audioName, string animName)
    {
        this.EatEffectName = effectName;
        this.EatAudio = audioName;
        this.EatAnimationName = animName;
    }

    /// <summary>
    /// The base class does the board counters and state change first. This override then clears
    /// HasBeenCollected and adds achievement tallies. The tallies run on every call, including a
    /// repeat call on a block already eating, whose base call only moves its start time earlier.
    /// </summary>
    public override void Eat(float delay = 0f)
    {
        base.Eat(delay);
        this.HasBeenCollected = false;
        // 成就里添加吃掉的统计
        if (GameLogic.Singleton.GetGameFlow() != TGameFlow.EGameState_End)
        {
            // Colorless blocks add no per-color tally, and nothing is added once the game flow has
            // reached the end state.
            if (this.color != TBlockColor.None)
            {
                if (ArchivementManager.Instance != null)
                {
                    ArchivementManager.Instance.AddEatBlock(this.color, 1);
                }
            }
        }
        // 特效不加结算时吃掉的数量
        if (GameLogic.Singleton.GetGameFlow() != TGameFlow.EGameState_EndEatingSpecial &&
            GameLogic.Singleton.GetGameFlow() != TGameFlow.EGameState_EndStepRewarding)
        {
            // Special blocks add a second tally under a matching TBlockColor key. This is skipped
            // during the end-of-game special-eating and step-reward phases, so those automatic
            // clears do not count.
            switch (special)
            {
                case TSpecialBlock.Bomb:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.Bomb, 1);
                        break;
                    }
                case TSpecialBlock.XBomb:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.XBomb, 1);
                        break;
                    }
                case TSpecialBlock.EatLineDir0:
                case TSpecialBlock.EatLineDir1:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.LineBomb, 1);
                        break;
                    }
                case TSpecialBlock.Rainbow:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.ColorBomb, 1);
                        GameLogic.Singleton.m_eatColorBombCount++;
                        break;
                    }
                case TSpecialBlock.TimeBomb:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.TimeBomb, 1);
                        // A time bomb eaten with one step left on its countdown is also counted in
                        // a separate game-wide counter.
                        if (this.TimeBombCountDown == 1)
                        {
                            GameLogic.Singleton.m_eatOneStepTimeBomb++;
                        }
                        break;
                    }
                case TSpecialBlock.WenXiang:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.WenXiang, 1);
                        break;
                    }
                case TSpecialBlock.Virus:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.Virus, 1);
                        break;
                    }
                case TSpecialBlock.FissionVirus:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.FissionVirus, 1);
                        break;
                    }
                case TSpecialBlock.SuperVirus:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.SuperVirus, 1);
                        break;
                    }
                case TSpecialBlock.Syrup:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.Syrup, 1);
                        break;
                    }
                case TSpecialBlock.Nut:
                    {
                        ArchivementManager.Instance.AddEatBlock(TBlockColor.Nut1, 1);
                        break;
                    }
            }
        }

    }

    /// <summary>
    /// Turns the countdown number on for a time bomb only while DisplayHp is false.
    /// RefreshBlockSprite, by contrast, turns it on when DisplayHp is true.
    /// </summary>
    public void RefreshTimeBombSpriteClip()
    {
        if(!this.DisplayHp)
            if (special == TSpecialBlock.TimeBomb)
            {
                m_hp.gameObject.SetActive(true);
            }
    }

    /// <summary>
    /// First resets the shared overlays: countdown and warning off unless time bomb, eye off unless
    /// a virus, front image off, size 68 by 68. Then it picks a sprite per special type and derives
    /// the additive-glow sprite name. Last, it finds the collect-goal slot this block counts
    /// toward. Each sprite name is a type prefix plus the color's integer value; a color whose
    /// value is 3 gives "Item3" or "Bomb3".
    /// </summary>
    public override void RefreshBlockSprite()
    {
        if (m_blockSprite == null)
        {
            return;
        }


        if (special != TSpecialBlock.TimeBomb)
        {
            m_hp.gameObject.SetActive(false);
            m_timeBombWaringEffect.SetActive(false);
        }

        if (special != TSpecialBlock.Rainbow)
        {
            m_blockSprite.enabled = true;
            if (m_rainbow != null)
                m_rainbow.gameObject.SetActive(false);
        }
        else
        {
            // A rainbow block hides the flat sprite here. The Rainbow case below re-enables it
            // when no animated rainbow is used.
            m_blockSprite.enabled = false;
        }
        if (special != TSpecialBlock.Virus && special != TSpecialBlock.SuperVirus &&
            special != TSpecialBlock.FissionVirus)
        {
            m_eye.gameObject.SetActive(false);
        }
        m_frontImg.gameObject.SetActive(false);

        m_blockSprite.width = 68;
        m_blockSprite.height = 68;

        switch (special)
        {
            case TSpecialBlock.Nut:
                // A nut with nutIndex 1 uses one sprite; every other index, including 0, uses the
                // other.
                if (nutIndex == 1)
                {
                    m_blockSprite.spriteName = "Item8";
                }
                else
                {
                    m_blockSprite.spriteName = "Item9";
                }
                break;
            case TSpecialBlock.Normal:
	             // The "_christmas" variant applies only when the christmas activity is active and
	             // this block's color equals the first collection color. The same test repeats for
	             // the line and bomb types below.
	             if(CollectionManager.Instance.CollectColor[0] == color &&
	                     FestivalManager.Instance.christmasActivity.IsActive)
	             {
                    m_blockSprite.spriteName = "Item" + (int)color + "_christmas";
	             }
	             else
	             {
		             m_blockSprite.spriteName = "Item" + (int)color;
	             }
                break;
            case TSpecialBlock.ColorBubble:
                // A color bubble draws a 60 by 60 bubble image over a shrunken 38 by 38 copy of
                // the plain item sprite.
                m_frontImg.gameObject.SetActive(true);
                m_frontImg.width = 60;
                m_frontImg.height = 60;
                m_frontImg.spriteName = "ColorBubble" + (int)color;
                m_blockSprite.spriteName = "Item" + (int)color;
                m_blockSprite.width = 38;
                m_blockSprite.height = 38;
                break;
            case TSpecialBlock.EatLineDir0:
                if(CollectionManager.Instance.CollectColor[0] == color &&
	                   FestivalManager.Instance.christmasActivity.IsActive)
                {
                    m_blockSprite.spriteName = "Line" + (int)color + "_0_christmas";  
                }
                else
                {
                    m_blockSprite.spriteName = "Line" + (int)color + "_0";  
                }
                break;
            case TSpecialBlock.EatLineDir1:
	             if(CollectionManager.Instance.CollectColor[0] == color &&
	                     FestivalManager.Instance.christmasActivity.IsActive)
	             {
		             m_blockSprite.spriteName = "Line" + (int)color + "_1_christmas";  
	             }
	             else
	             {
		             m_blockSprite.spriteName = "Line" + (int)color + "_1";  
	             }
                break;
            case TSpecialBlock.Bomb:
                if(CollectionManager.Instance.CollectColor[0] == color &&
                   FestivalManager.Instance.christmasActivity.IsActive)
                {
                    m_blockSprite.spriteName = "Bomb" + (int)color + "_christmas";  
                }
                else
                {
                    m_blockSprite.spriteName = "Bomb" + (int)color;  
                }
                break;
            case TSpecialBlock.FlyBomb:
                m_blockSprite.spriteName = "FlyBomb" + (int)color;
                break;
            case TSpecialBlock.XBomb:
	             if(CollectionManager.Instance.CollectColor[0] == color &&
	                     FestivalManager.Instance.christmasActivity.IsActive)
	             {
		             m_blockSprite.spriteName = "XBomb" + (int)color + "_christmas";
	             }
	             else
	             {
		             m_blockSprite.spriteName = "XBomb" + (int)color;
	             }
                break;
            case TSpecialBlock.Rainbow:
                if (m_colorBomb != null)
                {
                    // Only a block in the Normal state shows the animated rainbow. In any other
                    // state, such as eating or locked, the clone is hidden and the static
                    // "Rainbow" sprite is shown instead.
                    if (m_curState == BlockState.Normal)
                    {
                        if (m_rainbow == null)
                        {
                            m_rainbow = UIToolkits.Instantiate(m_colorBomb);
                            m_rainbow.gameObject.SetActive(true);
                            m_rainbow.transform.parent = m_blockSprite.transform;
                            // The clone copies the block sprite's local scale and position, and
                            // its parent is the block sprite's transform.
                            m_rainbow.transform.localScale = m_blockSprite.transform.localScale;
                            m_rainbow.transform.localPosition = m_blockSprite.transform.localPosition;
                        }
                        else
                        {
                            m_rainbow.gameObject.SetActive(true);
                        }
                        m_blockSprite.spriteName = "Rainbow";
                        m_blockSprite.enabled = false;
                    }
                    else
                    {
                        if (m_rainbow != null)
                            m_rainbow.gameObject.SetActive(false);
                        m_blockSprite.spriteName = "Rainbow";
                        m_blockSprite.enabled = true;
                    }
                }
                else
                {
                    m_blockSprite.spriteName = "Rainbow";
                    m_blockSprite.enabled = true;
                }
                break;
            case TSpecialBlock.WenXiang:
                m_blockSprite.spriteName = "WenXiang";
                break;
            case TSpecialBlock.Virus:
                m_blockSprite.spriteName = "Virus";
                // The idle eye frame is set only when no wink is playing, so a refresh does not
                // cut off a running eye animation.
                if (!m_eyeAnim.isPlaying)
                {
                    m_eye.spriteName = "VirusEye1";
                }
                m_eye.gameObject.SetActive(true);
                break;
            case TSpecialBlock.FissionVirus:
                // A fission virus with zero hits uses the eyeless "FissionVirus1" sprite. After
                // the first hit it switches to the sprite with eyes.
                if (specialHitCount == 0)
                {
                    m_blockSprite.spriteName = "FissionVirus1";
                    m_eye.gameObject.SetActive(false);
                }
                else
                {
                    m_blockSprite.spriteName = "FissionVirus";
                    if (!m_eyeAnim.isPlaying)
                    {
                        m_eye.spriteName = "FissionVirusEye1";
                    }
                    m_eye.gameObject.SetActive(true);
                }
                break;
            case TSpecialBlock.SuperVirus:
                m_blockSprite.spriteName = "SuperVirus";
                if (!m_eyeAnim.isPlaying)
                {
                    m_eye.spriteName = "SuperVirusEye1";
                }
                m_eye.gameObject.SetActive(true);
                break;
            case TSpecialBlock.Bee:
                m_blockSprite.spriteName = "Bee";
                // Bee is the only type that sets the particle name which EmitAttachedParticle
                // later takes from the pool.
                m_attachedParticleName = "MilkPotDropEffect";
                break;
            case TSpecialBlock.TimeBomb:
                if(DisplayHp)
                {
                    m_hp.gameObject.SetActive(true);
                }
                m_blockSprite.spriteName = "Timebomb" + (int)color;
                // The countdown number is always updated, even while it is hidden.
                m_hp.SetNumberRapid(TimeBombCountDown);
                // 添加提示效果
                if (TimeBombCountDown <= 3)
                {
                    // The warning shows when three or fewer steps remain, including zero. Both
                    // tweens restart from the beginning on every refresh that keeps it shown.
                    m_timeBombWaringEffect.SetActive(true);
                    m_timeBombWaringEffect.GetComponent<TweenScale>().ResetToBeginning();
                    m_timeBombWaringEffect.GetComponent<TweenAlpha>().ResetToBeginning();
                }
                else
                {
                    m_timeBombWaringEffect.SetActive(false);
                }
                break;
            case TSpecialBlock.RandomBox:
                m_blockSprite.spriteName = "RandBox" + (int)color;
                break;
            case TSpecialBlock.RandomItemBox:
                m_blockSprite.spriteName = "ItemBox" + (int)color;
                break;
            case TSpecialBlock.Syrup:
                m_blockSprite.spriteName = "Syrup_" + specialHitCount;
                break;
            case TSpecialBlock.Key:
                m_blockSprite.spriteName = "Key" + (int)color;
                break;
            default:
                break;
        }
        if (m_addColorSprite != null)
        {
            // The glow overlay always uses the chosen sprite's name with "Additive" appended, e.g.
            // "Bomb3Additive".
            m_addColorSprite.spriteName = m_blockSprite.spriteName + "Additive";
        }

        // Scans the stage's four goal slots in order and skips slots whose remaining count is 0 or
        // less. It keeps -1 when nothing matches. A plain color match excludes rainbow blocks,
        // which can only match the ColorBomb goal. The Nut checks do not break, so a later slot
        // that also matches can overwrite an earlier one.
        CollectIndex = -1;
        for (int i = 0; i < 4; ++i)
        {
            if (GlobalVars.CurStageData.CollectCount[i] <= 0)
            {
                continue;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == color && special != TSpecialBlock.Rainbow)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.LineBomb && (special == TSpecialBlock.EatLineDir0 || special == TSpecialBlock.EatLineDir1)) 
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.Bomb && special == TSpecialBlock.Bomb)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.XBomb && special == TSpecialBlock.XBomb)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.ColorBomb && special == TSpecialBlock.Rainbow)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.WenXiang && special == TSpecialBlock.WenXiang)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.Virus && special == TSpecialBlock.Virus)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.FissionVirus && special == TSpecialBlock.FissionVirus)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.SuperVirus && special == TSpecialBlock.SuperVirus)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.TimeBomb && special == TSpecialBlock.TimeBomb)
            {
                CollectIndex = i;
                break;
            }
            if (special == TSpecialBlock.Nut)
            {
                if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.Nut1 && nutIndex == 1)
                {
                    CollectIndex = i;
                }
                else if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.Nut2 && nutIndex == 2)
                {
                    CollectIndex = i;
                }
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.ColorBubble && special == TSpecialBlock.ColorBubble)
            {
                CollectIndex = i;
                break;
            }
            if (GlobalVars.CurStageData.CollectColors[i] == TBlockColor.FlyBomb && special == TSpecialBlock.FlyBomb)
            {
                CollectIndex = i;
                break;
            }
        }
    }
    /// <summary>
    /// Rotates two particle slots. Whatever is in the second slot is returned to the pool and
    /// stopped at once. The first slot's particle then moves to the second slot with its recycle
    /// time, and for a Bee a new pooled particle fills the first slot. That new particle is
    /// parented to the block and recycled after one run of its main duration.
    /// </summary>
    public override void EmitAttachedParticle()
    {
        if (m_attachParticle2 != null)
        {
            FlyEffectManager.Singleton.AddParticleToFreeList(m_attachedParticleName, m_attachParticle2);
            m_attachParticle2.Stop();
            m_attachParticle2.gameObject.SetActive(false);
            m_attachParticle2 = null;
        }
        if (m_attachParticle != null)
        {
            m_attachParticle2 = m_attachParticle;
            m_attachParticleRecycleTime2 = m_attachParticleRecycleTime;
        }
        if (special == TSpecialBlock.Bee)
        {
            m_attachParticle = FlyEffectManager.Singleton.GetAPartile(m_attachedParticleName, null);
            m_attachParticle.transform.parent = m_blockTransform;
            m_attachParticle.transform.localScale = Vector3.one;
            m_attachParticle.transform.localPosition = Vector3.zero;
            m_attachParticle.gameObject.SetActive(true);
            m_attachParticle.Play(true);
            // Example: with CurTime 12.0 and a main duration of 1.5, FixedUpdate recycles this
            // particle once CurTime passes 13.5.
            m_attachParticleRecycleTime = m_myArea.CurTime + m_attachParticle.main.duration;
        }
    }
    /// <summary>
    /// Prepares a pooled block for reuse. The rainbow check must run before base.Reset, because
    /// base.Reset sets special back to Normal. Each Reset hands out a new id and renames the
    /// transform to match, e.g. "Block42". Animations, overlays, colors, depth and attached
    /// particle go back to defaults, and the countdown number is preloaded with the stage's
    /// starting time-bomb countdown.
    /// </summary>
    public override void Reset()
    {
        if (special == TSpecialBlock.Rainbow && m_rainbow != null)
        {
            List<UISprite> list = new List<UISprite>();
            m_blockSprite.transform.FindComponents<UISprite>(list);
            for (int i = 0; i < list.Count; ++i)
            {
                // Every UISprite under the block sprite, including those of the animated rainbow
                // clone, is pushed to depth 20.
                list[i].depth = 20;
            }
        }
        base.Reset();
        GameBlock.CurBlockID++;
        m_id = GameBlock.CurBlockID;
        m_eyeAnim.ResetToBeginningPos();
        m_eyeAnim.enabled = false;
        m_eyeAnim.bLoop = false;
        m_eyeAnim.isPlaying = false;
        m_megrimAnim.gameObject.SetActive(false);
        m_winkstartTime = 0;
        m_invisibleBeforeY = -1;
        m_blockTransform.localScale = Vector3.one;
        m_blockSprite.transform.localScale = Vector3.one;
        m_blockSprite.color = new Color(1f, 1f, 1f, 1f);
        // Alpha 0 keeps the additive overlay invisible even after it is re-enabled further down.
        m_addColorSprite.color = new Color(1f, 1f, 1f, 0);
        m_addColorSprite.gameObject.SetActive(false);
        m_animation.transform.localRotation = Quaternion.identity;
        m_blockSprite.depth = 3;
        if (m_attachParticle != null)
        {
            FlyEffectManager.Singleton.AddParticleToFreeList(m_attachedParticleName,m_attachParticle);
            m_attachParticle = null;
        }
        m_blockTransform.name = "Block" + m_id;
        x_move = 0;
        y_move = 0;
        m_hp.SetNumberRapid(GlobalVars.CurStageData.TimeBombCountDown);
        m_hp.gameObject.SetActive(false);
        m_timeBombWaringEffect.SetActive(false);
        eatLinePos = Position.UnAvailablePos;
        m_addColorSprite.enabled = true;
        m_blockSprite.enabled = true;
        m_addColorSprite.alpha = 0;
        EatProgressAdded = false;
        m_animation.Stop();
        m_animation.enabled = false;
        if (IsDroping())
        {
            m_myArea.DropingBlockCount--;
        }
        specialHitCount = 0;
    }

    /// <summary>
    /// Shows or hides the whole cloned prefab. A missing transform only logs an error.
    /// </summary>
    public override void SetVisible(bool val)
    {
        if (m_blockTransform != null)
        {
            m_blockTransform.gameObject.SetActive(val);
        }
        else
        {
            Debug.LogError("block.m_blockTransform == null");
        }
    }

    public override void ResetMove()
    {
        x_move = 0;
        y_move = 0;
    }

    /// <summary>
    /// Starts a bounce push. It is ignored for locked blocks and for a block whose current bounce
    /// started from a non-zero offset. The push adds to any speed still left, clamped to magnitude
    /// 100. Deceleration is always -5 times the speed, so the offset returns to its start 0.4
    /// seconds after it begins, whatever the speed. Example: speed (30,40) gives magnitude 50,
    /// acceleration (-150,-200) with magnitude 250, and end = start + (50/250)*2 = start + 0.4.
    /// </summary>
    public void AddImpact(Vector2 bombSpeed, float delay)
    {
        if (this.m_impactStartPos != Vector2.zero)
            return;
        if (this.m_curState == BlockState.Locked)
        {
            return;
        }
        m_impactMoveSpeed = m_impactMoveSpeed + bombSpeed;
        if (m_impactMoveSpeed.magnitude > 100f)
        {
            // Example: (80,60) plus a push of (40,30) gives (120,90) with magnitude 150, which is
            // scaled down to (80,60).
            m_impactMoveSpeed = m_impactMoveSpeed.normalized * 100f;
        }
        m_impactMoveAcc = new Vector2(-5.0f * m_impactMoveSpeed.x, -5.0f * m_impactMoveSpeed.y);
        // The bounce begins 0.05 seconds after the requested delay.
        m_impactStartTime = m_myArea.CurTime + delay + 0.05f;
        m_impactEndTime = m_impactStartTime + (m_impactMoveSpeed.magnitude / m_impactMoveAcc.magnitude) * 2;

        m_impactStartPos = m_impactMove;
    }

    /// <summary>
    /// Advances the bounce as p0 + v*t + a*t*t/2 and clears it at the end time. A bounce that
    /// started off-center also ends as soon as either axis changes sign relative to its start.
    /// Separately, it switches off a finished eye animation and clears the wink start time.
    /// </summary>
    public void Update()
    {
        bool finish = false;
        if (m_impactStartTime > 0)
        {
            float dt = (m_myArea.CurTime - m_impactStartTime);
            if (dt > 0)
            {
                // With a = -5v this is p0 + v*(t - 2.5*t*t): the peak comes at t = 0.2 and the
                // offset is back to p0 at t = 0.4.
                m_impactMove = m_impactStartPos + m_impactMoveSpeed * dt + (1.0f / 2.0f) * m_impactMoveAcc * (dt * dt);

                if (m_impactStartPos != Vector2.zero)
                {
                    if (Mathf.Abs(m_impactMove.x) > 0 && Mathf.Sign(m_impactStartPos.x) != Mathf.Sign(m_impactMove.x))
                    {
                        finish = true;
                    }
                    else if (Mathf.Abs(m_impactMove.y) > 0 && Mathf.Sign(m_impactStartPos.y) != Mathf.Sign(m_impactMove.y))
                    {
                        finish = true;
                    }
                }
            }

            if (m_myArea.CurTime > m_impactEndTime)
            {
                finish = true;
            }

            if (finish)
            {
                m_impactStartTime = 0;
                m_impactMove = Vector2.zero;
                m_impactMoveSpeed = Vector2.zero;
                m_impactStartPos = Vector2.zero;
            }
        }

        if (m_eyeAnim != null)
        {
            if (!m_eyeAnim.isPlaying)
            {
                if (m_eyeAnim.enabled)
                {
                    m_eyeAnim.enabled = false;
                    m_winkstartTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while an eye animation is playing or for blocks that are not viruses. A
    /// SuperVirus with exactly one hit loops a 4-frame dizzy eye at 4 frames per second and shows
    /// the "Megrim" overlay. Otherwise the eye plays 4 frames once at 10 frames per second, from a
    /// prefix built from the enum name, such as "VirusEye".
    /// </summary>
    public void Wink()
    {
        if(m_eyeAnim.isPlaying)
        {
            return;
        }
        if (special == TSpecialBlock.Virus || special == TSpecialBlock.FissionVirus || special == TSpecialBlock.SuperVirus)
        {
            if (special == TSpecialBlock.SuperVirus && specialHitCount == 1)
            {
                m_eyeAnim.frameCount = 4;
                m_eyeAnim.frameRate = 4.0f;
                m_eyeAnim.enabled = true;
                m_eyeAnim.bLoop = true;
                m_eyeAnim.ResetToBeginningPos();
                m_eyeAnim.prefix = "SuperVirusMegrimEye";
                m_megrimAnim.gameObject.SetActive(true);
                m_megrimAnim.ResetToBeginningPos();
            }
            else
            {
                m_eyeAnim.frameCount = 4;
                m_eyeAnim.frameRate = 10.0f;
                m_eyeAnim.enabled = true;
                m_eyeAnim.bLoop = false;
                m_eyeAnim.ResetToBeginningPos();
                m_eyeAnim.prefix = special.ToString() + "Eye";
                // The default frame is the prefix plus "1", e.g. "VirusEye1", the same idle sprite
                // that RefreshBlockSprite sets.
                m_eyeAnim.defaultSprite = m_eyeAnim.prefix + 1;
                m_megrimAnim.gameObject.SetActive(false);
            }
            
        }

    }
    /// <summary>
    /// Returns each attached particle to the pool once CurTime passes its own recycle time, and
    /// checks both slots independently.
    /// </summary>
    public void FixedUpdate()
    {
        if (m_attachParticle != null)
        {
            if (m_myArea.CurTime > this.m_attachParticleRecycleTime)
            {
                FlyEffectManager.Singleton.AddParticleToFreeList(m_attachedParticleName, m_attachParticle);
                m_attachParticle.gameObject.SetActive(false);
                m_attachParticle = null;
            }
        }
        if (m_attachParticle2 != null)
        {
            if (m_myArea.CurTime > m_attachParticleRecycleTime2)
            {
                FlyEffectManager.Singleton.AddParticleToFreeList(m_attachedParticleName, m_attachParticle2);
                m_attachParticle2.gameObject.SetActive(false);
                m_attachParticle2 = null;
            }
        }
    }

    /// <summary>
    /// Restores depth 3, the same depth Reset sets.
    /// </summary>
    public void ResetDepth()
    {
        m_blockSprite.depth = 3;
    }
}
