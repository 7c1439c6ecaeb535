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
    public Language CurLanguage = Language.English;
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

    // The build's version number; a change drops the downloaded config at start-up.
    public int clientVersionNumber = 30;
    // The store channel the build is published on.
    public string ChannelName;
    // 1: full effects; 0 on devices low on memory.
    public int EffectLevel = 1;
    // Skips the cloud, payment and social managers at start-up (not used: they are needed later).
    public bool FastEnter = false;
    public bool OffLineMode = false;
    public bool UseChallenge = true;
    // The login window is shown to a returning player.
    public bool useLoginUI = true;
    public bool ABTestIncreaseIAP = false;
    // 1 hides the store.
    public int HideStore = 0;
    // Spending past this (in the store's currency) counts as having removed the ads.
    public float PurchaseRemoveAds = 20f;

    public string GetChannelName()
    {
        return "GooglePlay";
    }
}
