/// <summary>
/// The two tabs of the achievements window.
/// </summary>
public enum ArchivementType
{
    Normal,
    Special,
}
