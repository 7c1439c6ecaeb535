using System;
using System.Linq;
using kii;

/// <summary>
/// The cloud account in the kii store: signed in under the device's id, with the user's number,
/// friends and uploaded progress.
/// </summary>
public class CloudLoginManager
{
    public static CloudLoginManager Instance;

    private static string m_deviceId;

    public KiiLoginState CurrLoginState = KiiLoginState.Init;
    public CloudUserData CurrentUser;

    private KiiUser m_user;

    public CloudLoginManager()
    {
        Instance = this;
    }

    /// <summary>
    /// The id the account is kept under, made on the first start and saved.
    /// </summary>
    public static void SetupDeviceId()
    {
        m_deviceId = DB.GetString("DeviceId");
        if (m_deviceId == "")
        {
            m_deviceId = Guid.NewGuid().ToString("N");
            DB.SetString("DeviceId", m_deviceId);
        }
    }

    /// <summary>
    /// Signs in, registering the account on first use; fails when the server can't be reached. A new account gets the next NumberId
    /// above 10000 (the ids that other players can add). The friends are loaded with the
    /// progress they uploaded, the server's newest client version, then the server notices.
    /// </summary>
    public void AutoLogin()
    {
        CurrLoginState = KiiLoginState.Logining;
        KiiStore.Open().Login(m_deviceId, OnLogin);
    }

    private void OnLogin(KiiUser user)
    {
        KiiStore store = KiiStore.Open();
        m_user = user;
        if (m_user == null)
        {
            CurrLoginState = KiiLoginState.LoginFailed;
            return;
        }
        if (!m_user.Has("NumberId"))
        {
            m_user["NumberId"] = store.QueryUsers(u => u.Has("NumberId")).Select(u => u.Get<int>("NumberId")).DefaultIfEmpty(10000).Max() + 1;
            store.SaveUser(m_user);
        }
        DB.SetString("CloudUserId", m_user.Id);
        CurrentUser = new CloudUserData { NumberId = m_user.Get<int>("NumberId") };
        foreach (KiiObject friend in store.Bucket("Friend").Query(o => o.Get<string>("Owner") == m_user.Id))
        {
            CloudStore.Instance.GetUserData(friend.Get<string>("FriendUserId"), data =>
            {
                data.SocialPlateformId = friend.Get<string>("SocialPlateformId");
                CurrentUser.Friends.Add(data);
            });
        }
        // The server's newest client ("ClientVersion": Version, Url): an older one is asked to update.
        KiiObject newest = store.Bucket("ClientVersion").Query().FirstOrDefault();
        if (newest != null && newest.Get<int>("Version") > GameEnviroment.Instance.clientVersionNumber)
        {
            GlobalVars.HasNewVersion = true;
            DB.SetString("NewVersionUrl", newest.Get<string>("Url"));
        }
        CurrLoginState = KiiLoginState.LoginSuccess;
        CloudStore.Instance.RefreshNotice();
    }

    /// <summary>
    /// The head a friend shows, or the player's own for null.
    /// </summary>
    public string GetUserHeadStr(CloudFriendData friend)
    {
        return friend == null ? LocalUser.Current.LocalHead : friend.HeadUrl;
    }

    /// <summary>
    /// Puts the player's name, head and progress on the account, where friends read them.
    /// </summary>
    public void UploadUserData()
    {
        if (CurrLoginState != KiiLoginState.LoginSuccess)
        {
            return;
        }
        LocalUser user = LocalUser.Current;
        m_user["DisplayName"] = user.GetDisplayName();
        m_user["HeadUrl"] = user.LocalHead;
        m_user["FinishedStageCount"] = user.FinishedStageCount;
        m_user["StageAvailableCount"] = user.StageAvailableCount;
        m_user["TotalStar"] = user.TotalStar;
        m_user["StageStars"] = user.StageStars;
        m_user["StageScores"] = user.StageScores;
        KiiStore.Open().SaveUser(m_user);
    }

    /// <summary>
    /// The config downloaded from the server ("DownloadedConfigContent": lines "key = value"),
    /// read before the tables are built.
    /// </summary>
    public void LoadDownloadConfig()
    {
        m_config.Clear();
        foreach (string line in DB.GetString("DownloadedConfigContent").Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                m_config[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
    }

    private System.Collections.Generic.Dictionary<string, string> m_config = new System.Collections.Generic.Dictionary<string, string>();

    /// <summary>
    /// The downloaded config's value for the key; false when it has none.
    /// </summary>
    public bool GetConfigString(string key, out string value)
    {
        return m_config.TryGetValue(key, out value);
    }

    public void OffLineMode()
    {
        CurrLoginState = KiiLoginState.OffLine;
    }

    /// <summary>
    /// Signs in again after a failed or unstarted login.
    /// </summary>
    public void RetryAutoLogin()
    {
        SetupDeviceId();
        AutoLogin();
    }
}
