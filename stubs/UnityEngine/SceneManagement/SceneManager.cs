// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): one scene whose name follows LoadScene; objects are kept.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name; } }
    }

    public class SceneManager
    {
        static string s_active = "Main";

        public static Scene GetActiveScene() { return new Scene { m_name = s_active }; }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { s_active = sceneName; Debug.Log("LoadScene " + sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneName, mode); return new AsyncOperation(); }
    }
}
