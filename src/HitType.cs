/// <summary>
/// Hit kinds; None is the only named value.
/// </summary>
public enum HitType
{
    None,
}
