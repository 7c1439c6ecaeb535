/// <summary>
/// A pay-score entry: the change for an event, or the bound for a pay level.
/// </summary>
public class PayScoreData
{
    public int val;
}
