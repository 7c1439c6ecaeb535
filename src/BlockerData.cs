/// <summary>
/// A blocker on the map before Stage: opened by UnLockUser videos or by UnLockStar stars.
/// </summary>
public class BlockerData
{
    public int Stage;
    public int UnLockUser;
    public int UnLockStar;
}
