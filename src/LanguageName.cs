/// <summary>
/// The languages of the text tables.
/// </summary>
public enum LanguageName
{
    English,
    SimplifiedChinese,
}
