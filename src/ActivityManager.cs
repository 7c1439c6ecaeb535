/// <summary>
/// The daily activity: the progress of today's activity, saved when a level is left.
/// </summary>
public class ActivityManager
{
    public static ActivityManager Singleton { get; private set; }

    // Today's activity progress, saved under "DailyActivityProgress".
    public int DailyActivityProgress;

    public ActivityManager()
    {
        Singleton = this;
        DailyActivityProgress = DB.GetInt("DailyActivityProgress");
    }

    public void SaveDailyActivityProgress()
    {
        DB.SetInt("DailyActivityProgress", DailyActivityProgress);
    }
}
