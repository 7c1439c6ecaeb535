/// <summary>
/// The word filter for names and messages; loading waits until it is ready (isInitFinished).
/// </summary>
public class FilterWord
{
    public static FilterWord Instance { get; private set; }
    public static bool isInitFinished = false;

    public FilterWord()
    {
        Instance = this;
        isInitFinished = true;
    }
}
