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
            if (m_map != null && m_map.activeSelf)
            {
                DrawArea();
            }
        }
    }

    /// <summary>
    /// Scrolls the map to the stage, in its area.
    /// </summary>
    public void MoveToStage(int stage)
    {
        ChangeMapArea(GetMapAreaIndex(stage));
    }

    public void ClickStage(int stage)
    {
        OnStageClicked(stage);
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
        // With no heart to spend, the no-hearts window opens for the stage instead.
        if (!HeartManager.CanUseHeart())
        {
            UINoMoreHearts window = UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>();
            UINoMoreHearts.ClickedStageNumber = GlobalVars.CurStageNum;
            LoginState.Instance.PopUpWindow(window);
            return;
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
    /// The gate on the map becomes the first blocker still closed, and the map is redrawn.
    /// </summary>
    public void RefreshPortals()
    {
        GlobalVars.CurBlockerIndex = DB.GetInt("UnlockedBlockers");
        Show();
    }

    // The map's stage buttons ("Map/Stage" + number) and the stage count they were made for.
    private UnityEngine.GameObject m_map;
    private int m_shownStageCount;

    /// <summary>
    /// Shows the area of the player's next stage: a button for each open stage of it, with the
    /// stars won. ChangeMapArea shows another area.
    /// </summary>
    public void Show()
    {
        if (m_map == null)
        {
            m_map = new UnityEngine.GameObject("Map");
            m_map.transform.parent = UIWindowManager.Singleton.UIAnchorObject[(int)UIWindowManager.Anchor.Bottom].transform;
        }
        m_map.SetActive(true);
        m_shownStageCount = LocalUser.Current.StageAvailableCount;
        ChangeMapArea(GetMapAreaIndex(m_shownStageCount), true);
        // The chase's key got: its reward pops up, after the caller has set the map's top bar, so
        // that the window keeps its own.
        if (ChasingManager.Instance.IsActive && ChasingManager.Instance.State == ChasingManager.ChasingState.GetKey)
        {
            Timer.AddDelayFunc(0f, () => LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIChasingReward>()));
        }
    }

    // The open stages of the area shown (CurrentMapIndex).
    private void DrawArea()
    {
        for (int i = m_map.transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyImmediate(m_map.transform.GetChild(i).gameObject);
        }
        int first = CurrentMapIndex == 0 ? 1 : CapsConfig.MapAreaEndStageArray[CurrentMapIndex - 1] + 1;
        int last = Math.Min(m_shownStageCount, CapsConfig.MapAreaEndStageArray[CurrentMapIndex]);
        for (int stage = first; stage <= last; stage++)
        {
            // A closed blocker before the stage stands in its place, and the stages behind it
            // wait.
            int blocker = CapsConfig.Blockers.FindIndex(b => b.Stage == stage);
            if (blocker >= 0 && blocker >= DB.GetInt("UnlockedBlockers"))
            {
                UnityEngine.GameObject gate = new UnityEngine.GameObject("Blocker");
                gate.transform.parent = m_map.transform;
                gate.AddComponent<UILabel>().text = stage.ToString();
                gate.AddComponent<UISprite>().spriteName = "Blocker";
                UIToolkits.AddChildComponentMouseClick(gate, () => OnBlockerClicked(blocker));
                break;
            }
            UnityEngine.GameObject button = new UnityEngine.GameObject("Stage" + stage);
            button.transform.parent = m_map.transform;
            button.AddComponent<UILabel>().text = stage.ToString();
            int stars = stage <= LocalUser.Current.StageStars.Length ? LocalUser.Current.StageStars[stage - 1] : 0;
            button.AddComponent<UISprite>().spriteName = "Star" + stars;
            int clicked = stage;
            UIToolkits.AddChildComponentMouseClick(button, () => OnStageClicked(clicked));
        }
    }

    /// <summary>
    /// The map is shown again when a new stage has opened, and its waiting pop-ups come in turn.
    /// </summary>
    public void Update()
    {
        if (m_map != null && m_map.activeSelf && m_shownStageCount != LocalUser.Current.StageAvailableCount)
        {
            Show();
        }
        MapPopManager.Update();
    }

    /// <summary>
    /// Hides the area's stages, as a new area opens.
    /// </summary>
    public void HideAreaStages()
    {
        if (m_map != null)
        {
            m_map.SetActive(false);
        }
    }

    /// <summary>
    /// A blocker opens with enough stars (UIBlockComplete), otherwise it asks for videos, an item
    /// or coins (UIBlocker).
    /// </summary>
    private void OnBlockerClicked(int blocker)
    {
        GlobalVars.CurBlockerIndex = blocker;
        if (LocalUser.Current.TotalStar >= CapsConfig.Blockers[blocker].UnLockStar)
        {
            LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIBlockComplete>());
        }
        else
        {
            LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIBlocker>());
        }
    }

    /// <summary>
    /// The chase's box appears on the map at the player's next stage (played once, see
    /// ChasingManager.showBoxCreate).
    /// </summary>
    public void PlayChasingBox()
    {
        PlayChasingMark("ChasingBox", LocalUser.Current.StageAvailableCount);
    }

    /// <summary>
    /// The chase's key appears on the map at the stage that holds it.
    /// </summary>
    public void PlayChasingKey()
    {
        PlayChasingMark("ChasingKey", ChasingManager.Instance.GetKeyStageId());
    }

    // The mark grows in on the shown map, labelled with its stage.
    private void PlayChasingMark(string name, int stage)
    {
        if (m_map == null)
        {
            return;
        }
        UnityEngine.GameObject mark = new UnityEngine.GameObject(name);
        mark.transform.parent = m_map.transform;
        mark.AddComponent<UILabel>().text = stage.ToString();
        mark.AddComponent<UISprite>().spriteName = name;
        TweenScale grow = mark.AddComponent<TweenScale>();
        grow.from = UnityEngine.Vector3.zero;
        grow.duration = 0.5f;
        grow.ResetToBeginning();
    }
}
