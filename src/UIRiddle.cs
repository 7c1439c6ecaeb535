/// <summary>
/// The riddle screen of the map; UIStageInfo hides it when a riddle level starts.
/// </summary>
public class UIRiddle : UIWindow
{
}
