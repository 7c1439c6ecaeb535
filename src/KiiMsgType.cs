/// <summary>
/// Kinds of game message one player sends another through the cloud.
/// </summary>
public enum KiiMsgType
{
    SendFriendRequest,
}
