using UnityEngine;

/// <summary>
/// The game's text table: the table of the current language is loaded from
/// Resources/Localization when the game starts.
/// </summary>
public class TextTable
{
    public TextTable()
    {
        TextAsset table = Resources.Load("Localization/" + Localization.language) as TextAsset;
        if (table != null)
        {
            Localization.Set(Localization.language, table.bytes);
        }
    }
}
