/// <summary>
/// The lost-level window: retry opens the stage's info again (the no-hearts window with no heart),
/// close goes back to the map. With SetShowReduceHeart it tells that a heart was lost.
/// </summary>
public class UIRetry : UIWindow
{
    private bool m_bShowReduceHeart;

    public override void OnCreate()
    {
        AddChildComponentMouseClick("RetryBtn", OnRetry);
        AddChildComponentMouseClick("CloseBtn", OnClose);
    }

    public void SetShowReduceHeart()
    {
        m_bShowReduceHeart = true;
    }

    public override void OnShow()
    {
        GetChildComponent<UILabel>("Stage").text = (FestivalManager.Instance.isFestivalMode ? FestivalManager.Instance.GetCurrentStageId() : GlobalVars.CurStageNum).ToString();
        GetChildComponent<UnityEngine.Transform>("ReduceHeart").gameObject.SetActive(m_bShowReduceHeart);
        m_bShowReduceHeart = false;
        // A festival stage lost costs the activity a retry.
        if (FestivalManager.Instance.isFestivalMode)
        {
            FestivalManager.Instance.CurrentActivity.LevelFail();
        }
    }

    /// <summary>
    /// The buttons turned off while the gift guide was over this window work again.
    /// </summary>
    public void ActivieButtons()
    {
        EnableColliders(true);
    }

    public void ShowEffect()
    {
        GetChildComponent<UnityEngine.Transform>("Effect").gameObject.SetActive(true);
    }

    private void OnRetry()
    {
        // A festival with no retries left goes back to its map, as its Play refuses then.
        if (FestivalManager.Instance.isFestivalMode && FestivalManager.Instance.GetActivityEnergy() <= 0)
        {
            OnClose();
            return;
        }
        GameState.Instance.ClosePopUpWindow(false);
        // With no heart to spend the no-hearts window opens in the level instead.
        if (!FestivalManager.Instance.isFestivalMode && !HeartManager.CanUseHeart())
        {
            GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
            return;
        }
        GameState.Instance.PopUpStageInfo();
    }

    private void OnClose()
    {
        GameState.Instance.ClosePopUpWindow();
    }

    /// <summary>
    /// Closed by its Close or by the back key, the window goes back to the map.
    /// </summary>
    public override void OnCloseWindow()
    {
        GlobalVars.GotoMap();
        if (FestivalManager.Instance.isFestivalMode)
        {
            FestivalManager.Instance.ShowFestivalMap();
        }
    }
}
