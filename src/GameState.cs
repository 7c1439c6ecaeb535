using UnityEngine;

/// <summary>
/// The level state: its pop-up openers are written by the default implementation.
/// </summary>
public abstract class GameState : State
{
    public static GameState Instance { get; set; }

    public GameObject GameArea;
    protected bool m_bGameLogicStarted = false;
    // Frames counted from DoInitState until the start effect plays; -1 once it has.
    protected int m_waitLoadingCount = 0;

    public abstract void PopUpQuitGameUI(bool confirm = true);

    protected abstract void QuitChallenge(bool submitData = true);

    public abstract void QuitGame();

    public abstract void PopUpGameEndUI();

    public abstract void PopUpGameEndSpecialUI();

    public abstract void PopUpRetryUI(bool bShowReduceHeart = true);

    public abstract void PopUpChallengeStageUI(bool refresh = true);

    public abstract void PopUpStoreUI(UIStore.StoreTab tabIndex = UIStore.StoreTab.COIN, bool popsub = true);

    public abstract void PopUpStageInfo();

    public abstract void BackToMap();
}
