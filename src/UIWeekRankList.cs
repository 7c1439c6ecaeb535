/// <summary>
/// The week's ranking.
/// </summary>
public class UIWeekRankList : UIWindow
{
}
