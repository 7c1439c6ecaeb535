namespace kii
{
    /// <summary>
    /// The cloud connection's settings: which server and the session token.
    /// </summary>
    public class CloudInitializing
    {
        private static CloudInitializing m_instance;

        public static CloudInitializing Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new CloudInitializing();
                }
                return m_instance;
            }
        }

        public CloudServerType ServerType = CloudServerType.LandeTro;
        // The session token saved by the last login.
        public string Token = DB.GetString("kiitoken");
    }
}
