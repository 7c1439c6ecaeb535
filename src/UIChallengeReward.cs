using System.Linq;

/// <summary>
/// The challenge reward of the day, shown instead of the challenge list while it is due: the coins
/// and pet points of the rewards to claim. Its button gives them and clears them.
/// </summary>
public class UIChallengeReward : UIWindow
{
    public override void OnCreate()
    {
        AddChildComponentMouseClick("GetBtn", OnGet);
    }

    public override void OnShow()
    {
        GetChildComponent<UILabel>("Coins").text = Sum(GameRewardType.Gold).ToString();
        GetChildComponent<UILabel>("PetPoint").text = Sum(GameRewardType.PetPoint).ToString();
    }

    // The pending rewards' total of the type.
    private int Sum(GameRewardType type)
    {
        int sum = 0;
        for (int level = 0; level < ChallengeManager.CanGetChallengeRewardLevelToday.Length; level++)
        {
            sum += ChallengeManager.CanGetChallengeRewardLevelToday[level] * ChallengeManager.ChallengeRewards[level].Items.Where(r => r.Type == type).Sum(r => r.Value);
        }
        return sum;
    }

    private void OnGet()
    {
        for (int level = 0; level < ChallengeManager.CanGetChallengeRewardLevelToday.Length; level++)
        {
            for (int i = 0; i < ChallengeManager.CanGetChallengeRewardLevelToday[level]; i++)
            {
                ChallengeManager.ChallengeRewards[level].Give();
            }
            ChallengeManager.CanGetChallengeRewardLevelToday[level] = 0;
        }
        DB.SetIntArray("CanGetChallengeRewardLevelToday", ChallengeManager.CanGetChallengeRewardLevelToday);
        mCurGameState.ClosePopUpWindow();
    }
}
