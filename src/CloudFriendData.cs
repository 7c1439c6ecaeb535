/// <summary>
/// A friend and the progress they uploaded. SocialPlateformId is empty for a friend added in
/// the game (not through a social network).
/// </summary>
public class CloudFriendData
{
    public string FriendUserId;
    public string DisplayName;
    public string HeadUrl;
    public string SocialPlateformId;
    public int FinishedStage;
    public int[] Scores;
}
