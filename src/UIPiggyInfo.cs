/// <summary>
/// The piggy bank's window; videoid is the ad placement of its free break.
/// </summary>
public class UIPiggyInfo : UIWindow
{
    public static string videoid;
}
