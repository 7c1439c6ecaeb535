/// <summary>
/// The festival activities. A name equals the activity's festivalName (its DB key suffix).
/// </summary>
public enum FestivalType
{
    Christmas,
    Halloween,
}
