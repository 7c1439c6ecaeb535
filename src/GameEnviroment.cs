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
    public LanguageName CurLanguage = LanguageName.English;
    // Stages up to 12 show the gift guide under UIStageInfo.
    public bool OpenGiftGuide = true;
    // Gift videos are offered below stage 41 too (test build), or with no cooldown at all.
    public bool TestAD;
    public bool DisableRewardedVideoIntervalControll;
    // The build carries the Christmas activity.
    public bool OpenChristmas = true;

    public string VersionString
    {
        get { return UnityEngine.Application.version; }
    }

    // The settings offer a reward-code field.
    public bool UseRewardCode = true;

    // The first map card plays the opening comic.
    public bool useComic;

    // Extra shader effects, saved as "MoreEffect".
    public bool UseShaderEffects;

    // Set by an OpenDev reward code: the version label opens the developer panel.
    public bool OpenDevModeOnMobile;

    // Width of one area card in UIBlockerSelector.
    public int BlockerSelectorWidth = 640;
}
