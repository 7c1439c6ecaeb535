using System.Collections.Generic;

/// <summary>
/// The signed-in cloud user: the number other players add as a friend, and the friends.
/// </summary>
public class CloudUserData
{
    public int NumberId;
    public List<CloudFriendData> Friends = new List<CloudFriendData>();
}
