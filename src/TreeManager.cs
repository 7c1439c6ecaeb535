/// <summary>
/// The tree screen (TAppFlow.TreeScreen).
/// </summary>
public class TreeManager
{
    public static TreeManager Instance { get; private set; }

    public TreeManager()
    {
        Instance = this;
    }
}
