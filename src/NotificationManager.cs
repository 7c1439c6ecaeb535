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

    /// <summary>
    /// The push notice the game was opened from.
    /// </summary>
    public enum NotificationType
    {
        Unknown,
        Heart,
        Daily,
        PushBack,
    }

    public static NotificationManager Singleton { get; } = new NotificationManager();

    /// <summary>
    /// The notice that opened the game, kept as "PushBackFlag" by the notice tap.
    /// </summary>
    public NotificationType GetPushType()
    {
        return (NotificationType)DB.GetInt("PushBackFlag");
    }

    /// <summary>
    /// A push-back notice leaves the days away ("PushBackDay") for its reward, which
    /// CloudStore.RefreshNotice pops.
    /// </summary>
    public void RemovePushBackFlag()
    {
        if (GetPushType() == NotificationType.PushBack)
        {
            DB.SetInt("PushBackDay", (GlobalVars.ServerTime.DayOfYear - LocalUser.Current.LastLoginDay + 365) % 365);
        }
        DB.DeleteKey("PushBackFlag");
    }

    /// <summary>
    /// On leaving the game the coming notices are set: the hearts full again and a call back.
    /// </summary>
    public void PushNotification()
    {
        DB.SetString("LocalNotifications", NotificationType.Heart + "," + NotificationType.PushBack);
    }

    public void RemoveAllLocalNotifications()
    {
        DB.DeleteKey("LocalNotifications");
    }
}
