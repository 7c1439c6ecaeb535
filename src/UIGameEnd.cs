/// <summary>
/// The level-end (win) window.
/// </summary>
public class UIGameEnd : UIWindow
{
    /// <summary>
    /// Coins asked to play on with more steps: the price of the plus-step item.
    /// </summary>
    public int CalcItemPrice()
    {
        return CapsConfig.GetItemPrice(PurchasedItem.ItemPreGame_PlusStep);
    }

    /// <summary>
    /// The board shows the stage just won.
    /// </summary>
    public void RefreshBoard()
    {
        GetChildComponent<UILabel>("StageNum").text = (FestivalManager.Instance.isFestivalMode ? FestivalManager.Instance.GetCurrentStageId() : GlobalVars.CurStageNum).ToString();
    }

    public override void OnCreate()
    {
        AddChildComponentMouseClick("NextBtn", OnNext);
        // The window hides itself for the five-moves video offer, whose video brings it back;
        // closing the offer brings it back too.
        AddChildComponentMouseClick("WatchVideoBtn", () =>
        {
            mUIObject.SetActive(false);
            UIGameEndWatchVideo offer = UIWindowManager.Singleton.GetUIWindow<UIGameEndWatchVideo>();
            offer.SetHideWindowCallback(() => mUIObject.SetActive(true));
            offer.ShowWindow();
        });
    }

    /// <summary>
    /// The stage won counts as finished and the next one opens; then back to the map.
    /// </summary>
    private void OnNext()
    {
        if (FestivalManager.Instance.isFestivalMode)
        {
            // A festival stage counts for the activity, and its map shows again. The level engine
            // keeps no score, so a win is one star.
            FestivalActivity activity = FestivalManager.Instance.CurrentActivity;
            int stage = FestivalManager.Instance.GetCurrentStageId();
            activity.SetStageStars(stage - 1, System.Math.Max(activity.GetStageStars(stage - 1), 1));
            activity.FinishedStageId = System.Math.Max(activity.FinishedStageId, stage);
            GameState.Instance.ClosePopUpWindow();
            GlobalVars.GotoMap();
            FestivalManager.Instance.ShowFestivalMap();
            return;
        }
        LocalUser user = LocalUser.Current;
        if (GlobalVars.CurStageNum > user.FinishedStageCount)
        {
            user.FinishedStageCount = GlobalVars.CurStageNum;
            DB.SetInt("FinishedStageCount", user.FinishedStageCount);
            UIWindowManager.Singleton.GetUIWindow<UIGiftGuide>().SetGiftGuidProgress();
            // A hard stage's first win gives its devil reward.
            HardStage hardStage = CapsConfig.GetHardStage(GlobalVars.CurStageNum);
            if (hardStage != null)
            {
                PaymentManager.GetInstance().AddCoins(hardStage.Coin, true);
                PetManager.Singleton.AddPetPoint(hardStage.PetPoint);
            }
        }
        // As a festival stage: the level engine keeps no score, so a win is one star.
        if (user.StageStars.Length >= GlobalVars.CurStageNum && user.StageStars[GlobalVars.CurStageNum - 1] < 1)
        {
            user.StageStars[GlobalVars.CurStageNum - 1] = 1;
            DB.SetIntArray("StageStars", user.StageStars);
            user.SumStars();
        }
        if (GlobalVars.CurStageNum == user.StageAvailableCount && user.StageAvailableCount < CapsConfig.TotalStageCount)
        {
            user.StageAvailableCount++;
            DB.SetInt("StageAvailableCount", user.StageAvailableCount);
        }
        GameState.Instance.ClosePopUpWindow();
        GlobalVars.GotoMap();
    }
}
