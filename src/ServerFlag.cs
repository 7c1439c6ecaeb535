using Newtonsoft.Json.Linq;

/// <summary>
/// The server's switches: the defaults shipped in Config/ServerFlag, overridden by the values the
/// server last sent, kept in the saved data under "ServerFlag_" + name.
/// </summary>
public class ServerFlag
{
    public const string Key_Prefix = "ServerFlag_";

    public static ServerFlag Instance;

    private JObject m_defaults;

    public ServerFlag()
    {
        Instance = this;
        m_defaults = (JObject)new ConfigOperator().ReadTable("ServerFlag");
    }

    public int GetIntFlag(string name)
    {
        JToken value = m_defaults[name];
        return DB.GetInt(Key_Prefix + name, value != null ? (int)value : 0);
    }
}
