/// <summary>
/// The build's settings.
/// </summary>
public class GameEnviroment
{
    private static GameEnviroment m_instance;

    public static GameEnviroment Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameEnviroment();
            }
            return m_instance;
        }
    }

    public bool EnableGA = true;
    public SkinName CurSkin = SkinName.JellyJam;
}
