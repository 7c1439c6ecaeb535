// Stand-in for the Facebook SDK (Facebook.Unity: social sign-in and app events): login completes at the next frame
// for a local identity kept in Engine.DataFolder/facebook.json (made on first login); LogAppEvent records and prints.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public DateTime ExpirationTime { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        class Identity
        {
            public string UserId;
        }

        public static readonly List<string> AppEvents = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Unlike the real SDK, which shows a login dialog, this always succeeds at the next
            // frame with no Error and no Cancelled, and the id saved in facebook.json comes back
            // on every later run.
            SdkRunner.NextFrame(() =>
            {
                string file = Path.Combine(Engine.DataFolder, "facebook.json");
                Identity id;
                if (File.Exists(file))
                    id = JsonConvert.DeserializeObject<Identity>(File.ReadAllText(file));
                else
                {
                    id = new Identity { UserId = new System.Random().Next(100000000, 999999999).ToString() };
                    Directory.CreateDirectory(Engine.DataFolder);
                    File.WriteAllText(file, JsonConvert.SerializeObject(id));
                }
                AccessToken.CurrentAccessToken = new AccessToken
                {
                    TokenString = "local-" + id.UserId,
                    UserId = id.UserId,
                    ExpirationTime = DateTime.Now.AddDays(60),
                    Permissions = permissions ?? new string[0]
                };
                Console.WriteLine("FB login: " + id.UserId);
                if (callback != null)
                    callback(new LoginResult { RawResult = JsonConvert.SerializeObject(id), AccessToken = AccessToken.CurrentAccessToken });
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // The event is only recorded and printed here. The parameters argument is ignored and
            // nothing is sent, whereas the real SDK uploads the event with its parameters.
            AppEvents.Add(logEvent);
            Console.WriteLine("FB event: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : ""));
        }
    }
}
