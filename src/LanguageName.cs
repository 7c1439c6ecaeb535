// UIBaggage and the label styles name the same languages as Language.
global using Language = LanguageName;

/// <summary>
/// The languages of the text tables.
/// </summary>
public enum LanguageName
{
    English,
    SimplifiedChinese,
    Thailand,
}
