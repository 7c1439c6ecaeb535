namespace kii
{
    /// <summary>
    /// The cloud servers the game can use.
    /// </summary>
    public enum CloudServerType
    {
        Kii,
        LandeTro,
    }
}
