// Stand-in for BestHTTP's HTTPManager and HTTPUpdateDelegator (HTTP client library): no network here; only the
// called members: the keep-alive default and the delegator object that CheckInstance puts in the scene once.
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        public static bool KeepAliveDefaultValue = true;
    }

    public class HTTPUpdateDelegator : MonoBehaviour
    {
        public static HTTPUpdateDelegator Instance { get; private set; }

        public static void CheckInstance()
        {
            if (Instance != null)
                return;
            GameObject go = new GameObject("HTTP Update Delegator");
            Object.DontDestroyOnLoad(go);
            Instance = go.AddComponent<HTTPUpdateDelegator>();
        }
    }
}
