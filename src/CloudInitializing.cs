namespace kii
{
    /// <summary>
    /// The cloud connection's settings: which server and the session token.
    /// </summary>
    public class CloudInitializing
    {
        public static CloudInitializing Instance { get; private set; }

        public CloudServerType ServerType = CloudServerType.LandeTro;
        public string Token;

        public CloudInitializing()
        {
            Instance = this;
            Token = DB.GetString("kiitoken");
        }
    }
}
