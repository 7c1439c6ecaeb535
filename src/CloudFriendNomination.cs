/// <summary>
/// A player recommended as a friend.
/// </summary>
public class CloudFriendNomination
{
    public string UserId;
    public string DisplayName;
    public string HeadUrl;
    public int AvailabeStage;
    public int TotalStar;
    public bool HasSendRequest;
}
