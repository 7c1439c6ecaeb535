/// <summary>
/// The map (main) state: its pop-up openers are written by the default implementation.
/// </summary>
public abstract class LoginState : State
{
    public static LoginState Instance { get; set; }

    // Set while the stage info window is open; passed to the game-area blur.
    protected bool m_bFocus = false;
    // Frames counted in Update until the loading panel fades.
    protected int m_updateCount = 0;

    public abstract void PopChallengeListUI();

    public abstract void PopUpStoreUI(UIStore.StoreTab tabIndex = UIStore.StoreTab.COIN, bool popsub = true);

    public abstract void PopUpStageInfo();

    public abstract void PopUpInviteFriend();

    protected virtual void RemoveLoadingPanel()
    {
    }
}
