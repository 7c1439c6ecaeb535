/// <summary>
/// A game message from another player (the blocker window keeps a list of them).
/// </summary>
public class CloudMessageData
{
}
