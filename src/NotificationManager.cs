/// <summary>
/// The push notices; a notice brings the player back with rewards (UINoticeAlert).
/// </summary>
public class NotificationManager
{
    public class NotificationItem
    {
        public string Content;
        // Days away from the game after which the notice is sent.
        public int AlertDay;
        public GameRewards Rewards;
    }
}
