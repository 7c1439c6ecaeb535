/// <summary>
/// The achievements; the text of each is the localization key "Archivement" + its number.
/// </summary>
public enum ArchivementID
{
    PassStage = 1,
    GetStar = 2,
    EatRed = 3,
    EatBomb = 4,
    EatColorBomb = 5,
}
