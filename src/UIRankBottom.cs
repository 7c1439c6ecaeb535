/// <summary>
/// The ranking panel under UIStageInfo: the players' best scores on the selected stage.
/// </summary>
public class UIRankBottom : UIWindow
{
    public void RefreshFriendsRank()
    {
    }
}
