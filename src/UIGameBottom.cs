/// <summary>
/// The level's bottom bar with the items; while an item is chosen for use the bar is in its
/// use-item state.
/// </summary>
public class UIGameBottom : UIWindow
{
    public bool IsItemShown;

    public void HideUseItemState()
    {
        IsItemShown = false;
    }
}
