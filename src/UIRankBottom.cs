/*
 * Fills the three rank rows of the stage panel. It collects the local player's score and each
 * cloud friend's score on the current stage, sorts them from high to low, and writes the top three
 * into the labels, hiding any row that has no entry.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The ranking panel under UIStageInfo: the best three scores of the player and the friends on
/// the selected stage, in "Name1".."Name3" and "Score1".."Score3".
/// </summary>
public class UIRankBottom : UIWindow
{
    public const int RankCount = 3;

    public void RefreshFriendsRank()
    {
        // CurStageNum counts from 1 while the score arrays count from 0, so stage 1 reads index 0.
        int stage = GlobalVars.CurStageNum - 1;
        List<KeyValuePair<string, int>> ranks = new List<KeyValuePair<string, int>>();
        ranks.Add(new KeyValuePair<string, int>(LocalUser.Current.GetDisplayName(), ScoreOf(LocalUser.Current.StageScores, stage)));
        foreach (CloudFriendData friend in CloudLoginManager.Instance.CurrentUser.Friends)
        {
            ranks.Add(new KeyValuePair<string, int>(friend.DisplayName, ScoreOf(friend.Scores, stage)));
        }
        // OrderByDescending is a stable sort, so on equal scores the local player, who is added
        // first, stays above friends, and friends keep the order of the friend list.
        ranks = ranks.OrderByDescending(p => p.Value).ToList();
        for (int i = 0; i < RankCount; i++)
        {
            UILabel name = GetChildComponent<UILabel>("Name" + (i + 1));
            UILabel score = GetChildComponent<UILabel>("Score" + (i + 1));
            // With only two entries, the player and one friend, row 3 is hidden, and a hidden row
            // keeps its old text.
            name.gameObject.SetActive(i < ranks.Count);
            score.gameObject.SetActive(i < ranks.Count);
            if (i < ranks.Count)
            {
                name.text = ranks[i].Key;
                score.text = ranks[i].Value.ToString();
            }
        }
    }

    /// <summary>
    /// A missing array, or one too short to reach the stage, counts as 0. With 4 scores, stage
    /// index 4 gives 0 instead of throwing.
    /// </summary>
    private static int ScoreOf(int[] scores, int stage)
    {
        return scores != null && stage < scores.Length ? scores[stage] : 0;
    }
}
