// Stand-in for Unity's Application (UnityEngine): paths from Engine, the network from MATCH3_NETWORK, recorded OpenURL calls, Quit request.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public class Application
    {
        internal static readonly List<string> s_openedUrls = new List<string>();

        /// <summary>
        /// This is always Android, whatever the host, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get; set; } = "1.0";
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = 30;
        // The device's network: the environment variable MATCH3_NETWORK names it (NotReachable, ReachableViaCarrierDataNetwork,
        // ReachableViaLocalAreaNetwork); the local network when unset.
        public static NetworkReachability internetReachability { get; set; } =
            Enum.TryParse(Environment.GetEnvironmentVariable("MATCH3_NETWORK"), true, out NetworkReachability network) ? network : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath { get { return Engine.DataFolder; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static IList<string> OpenedUrls { get { return s_openedUrls; } }

        /// <summary>
        /// The URL is only recorded and logged, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { s_openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; Engine.Quit(); }
    }
}
