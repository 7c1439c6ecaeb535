using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using kii;

/// <summary>
/// The game's data on the server (the kii store): reward codes, game messages and friend
/// requests, recommended friends, other players' progress, the push-back rewards and the server
/// notices, which are kept on the device with their read flags (DB "ServerNotice").
/// </summary>
public class CloudStore
{
    public static CloudStore Instance;
    // The store is ready once made (loading waits for it).
    public static bool isInitFinished = false;

    public List<NoticeItem> LocalNotice = new List<NoticeItem>();

    public CloudStore()
    {
        Instance = this;
        isInitFinished = true;
        string saved = DB.GetString("ServerNotice");
        if (saved != "")
        {
            LocalNotice = JsonConvert.DeserializeObject<List<NoticeItem>>(ZipHelper.GZipDecompressString(saved));
        }
    }

    private static bool IsLogin()
    {
        return CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess;
    }

    private static string MyUserId
    {
        get { return DB.GetString("CloudUserId"); }
    }

    /// <summary>
    /// Claims the code for this user. The answer carries the code's reward and dates; a code is
    /// used once per user.
    /// </summary>
    public void OpenRewardCode(string code, Action<RewardState, CloudReward> onResult)
    {
        if (!IsLogin())
        {
            onResult(RewardState.UnLogin, null);
            return;
        }
        KiiBucket bucket = KiiStore.Open().Bucket("RewardCode");
        KiiObject obj = bucket.Query(o => o.Get<string>("Code") == code).FirstOrDefault();
        if (obj == null)
        {
            onResult(RewardState.CodeNotExist, null);
            return;
        }
        CloudReward reward = new CloudReward
        {
            StartTime = obj.Get<DateTime>("StartTime"),
            EndTime = obj.Get<DateTime>("EndTime"),
            RewardType = obj.Get<RewardCodeGives>("RewardType"),
            Value1 = obj.Get<string>("Value1"),
        };
        List<string> usedBy = obj.Get("UsedBy", new List<string>());
        if (usedBy.Contains(MyUserId))
        {
            onResult(RewardState.AlreadyUsed, reward);
            return;
        }
        usedBy.Add(MyUserId);
        obj["UsedBy"] = usedBy;
        bucket.Save(obj);
        onResult(RewardState.GetRewardSuccess, reward);
    }

    /// <summary>
    /// Sends a friend request to the player with that NumberId; fails when there is none.
    /// </summary>
    public void SendAddGameFriendRequest(int numberId, Action onSuccess, Action<string> onFail)
    {
        KiiUser user = KiiStore.Open().QueryUsers(u => u.Get<int>("NumberId") == numberId).FirstOrDefault();
        if (!IsLogin() || user == null)
        {
            onFail("no user " + numberId);
            return;
        }
        UploadGameMessage(user.Id, KiiMsgType.SendFriendRequest);
        onSuccess();
    }

    /// <summary>
    /// Up to 10 players who are not friends yet, nearest to the player's stage first, each
    /// marked when a friend request was already sent to them.
    /// </summary>
    public void GetNominationFriends(Action<List<CloudFriendNomination>> onSuccess, Action onFail)
    {
        if (!IsLogin())
        {
            onFail();
            return;
        }
        KiiStore store = KiiStore.Open();
        string me = MyUserId;
        List<string> friends = CloudLoginManager.Instance.CurrentUser.Friends.Select(f => f.FriendUserId).ToList();
        List<string> requested = store.Bucket("GameMessage").Query(m => m.Get<string>("SenderId") == me && m.Get<string>("MsgType") == KiiMsgType.SendFriendRequest.ToString())
            .Select(m => m.Get<string>("ReceiverId")).ToList();
        int stage = LocalUser.Current.StageAvailableCount;
        onSuccess(store.QueryUsers(u => u.Id != me && !friends.Contains(u.Id))
            .OrderBy(u => Math.Abs(u.Get<int>("StageAvailableCount") - stage))
            .Take(10)
            .Select(u => new CloudFriendNomination
            {
                UserId = u.Id,
                DisplayName = u.Get<string>("DisplayName"),
                HeadUrl = u.Get<string>("HeadUrl"),
                AvailabeStage = u.Get<int>("StageAvailableCount"),
                TotalStar = u.Get<int>("TotalStar"),
                HasSendRequest = requested.Contains(u.Id),
            }).ToList());
    }

    /// <summary>
    /// Leaves a message of the type for the user; nothing is sent while signed out.
    /// </summary>
    public void UploadGameMessage(string userId, KiiMsgType type, object data = null)
    {
        if (!IsLogin())
        {
            return;
        }
        KiiObject msg = new KiiObject();
        msg["SenderId"] = MyUserId;
        msg["ReceiverId"] = userId;
        msg["MsgType"] = type.ToString();
        msg["SendTime"] = DateTime.Now;
        msg["Data"] = data;
        KiiStore.Open().Bucket("GameMessage").Save(msg);
    }

    /// <summary>
    /// The player's uploaded name, head and progress (null when there is no such user).
    /// </summary>
    public void GetUserData(string userId, Action<CloudFriendData> onGet)
    {
        KiiUser user = KiiStore.Open().QueryUsers(u => u.Id == userId).FirstOrDefault();
        if (user == null)
        {
            onGet(null);
            return;
        }
        onGet(new CloudFriendData
        {
            FriendUserId = user.Id,
            DisplayName = user.Get<string>("DisplayName"),
            HeadUrl = user.Get<string>("HeadUrl"),
            FinishedStage = user.Get<int>("StageAvailableCount"),
            Scores = user.Get<int[]>("StageScores", new int[0]),
        });
    }

    /// <summary>
    /// Adds the server's notices that are new to the device; an unread one is then shown, and
    /// the reward of a push-back notice.
    /// </summary>
    public void RefreshNotice()
    {
        foreach (KiiObject notice in KiiStore.Open().Bucket("Notice").Query())
        {
            if (!LocalNotice.Exists(n => n.Id == notice.Id))
            {
                LocalNotice.Add(new NoticeItem
                {
                    Id = notice.Id,
                    DialogContent = notice.Get<string>("DialogContent"),
                    OKType = notice.Get<string>("OKType"),
                    OKContent = notice.Get<string>("OKContent"),
                });
            }
        }
        if (LocalNotice.Exists(n => !n.IsRead))
        {
            UIWindowManager.Singleton.GetUIWindow<UIServerNotice>().ShowNotice();
        }
        // The push-back notice the game was opened from: the last one sent in the days away
        // pops with its rewards.
        int pushDay = DB.GetInt("PushBackDay");
        DB.DeleteKey("PushBackDay");
        KiiObject push = KiiStore.Open().Bucket("PushNotice").Query(o => pushDay > 0 && o.Get<int>("AlertDay") <= pushDay)
            .OrderByDescending(o => o.Get<int>("AlertDay")).FirstOrDefault();
        if (push != null)
        {
            UINoticeAlert alert = UIWindowManager.Singleton.GetUIWindow<UINoticeAlert>();
            alert.SetPushItem(new NotificationManager.NotificationItem { Content = push.Get<string>("Content"), AlertDay = push.Get<int>("AlertDay"), Rewards = push.Get<GameRewards>("Rewards") });
            MapPopManager.SetPopWindowInMap(alert, 0);
        }
    }

    /// <summary>
    /// Run each frame once loading has ended; the stand-in server answers at once, so nothing
    /// waits here.
    /// </summary>
    public void Update()
    {
    }
}
