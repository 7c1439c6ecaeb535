/// <summary>
/// The languages of the text tables.
/// </summary>
public enum Language
{
    English,
    SimplifiedChinese,
    Thailand,
}
