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
    /// The board shows the stage just won, its score and the stars it earned.
    /// </summary>
    public void RefreshBoard()
    {
        GetChildComponent<UILabel>("StageNum").text = (FestivalManager.Instance.isFestivalMode ? FestivalManager.Instance.GetCurrentStageId() : GlobalVars.CurStageNum).ToString();
        GetChildComponent<UILabel>("Score").text = GameLogic.Singleton.m_score.ToString();
        int stars = GameLogic.Singleton.GetStarCount();
        for (int i = 0; i < 3; i++)
        {
            GetChildComponent<UISprite>("Star" + (i + 1)).gameObject.SetActive(stars > i);
        }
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
        int stars = GameLogic.Singleton.GetStarCount();
        if (FestivalManager.Instance.isFestivalMode)
        {
            // A festival stage counts for the activity, with its better stars, and its map shows
            // again.
            FestivalActivity activity = FestivalManager.Instance.CurrentActivity;
            int stage = FestivalManager.Instance.GetCurrentStageId();
            activity.SetStageStars(stage - 1, System.Math.Max(activity.GetStageStars(stage - 1), stars));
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
        // The better score and stars of the stage are kept.
        if (user.StageScores.Length >= GlobalVars.CurStageNum && user.StageScores[GlobalVars.CurStageNum - 1] < GameLogic.Singleton.m_score)
        {
            user.StageScores[GlobalVars.CurStageNum - 1] = GameLogic.Singleton.m_score;
            DB.SetIntArray("StageScores", user.StageScores);
        }
        if (user.StageStars.Length >= GlobalVars.CurStageNum && user.StageStars[GlobalVars.CurStageNum - 1] < stars)
        {
            user.StageStars[GlobalVars.CurStageNum - 1] = stars;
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
