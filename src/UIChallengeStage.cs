/// <summary>
/// The challenge level's progress window: how far the player has got; back asks to quit.
/// </summary>
public class UIChallengeStage : UIWindow
{
    public void Refresh()
    {
        GetChildComponent<UILabel>("Progress").text = ChallengeManager.CurrChallengeProgress.ToString();
    }

    public void OnBack()
    {
        GameState.Instance.PopUpQuitGameUI();
    }
}
