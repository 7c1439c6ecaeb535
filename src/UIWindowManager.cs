using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes and keeps the windows, one per prefab name, under the anchors of the two UI roots:
/// NGUIRootUI (the interface camera) and NGUIRootGameArea (the game camera).
/// </summary>
public class UIWindowManager
{
    public enum Anchor
    {
        Top,
        Center,
        Bottom,
    }

    public static UIWindowManager Singleton { get; private set; }

    // Indexed by Anchor: [1] is the center anchor.
    public GameObject[] UIAnchorObject;
    public GameObject[] GameAnchorObject;

    private Dictionary<string, UIWindow> m_windows = new Dictionary<string, UIWindow>();
    private List<UIWindow> m_windowList = new List<UIWindow>();

    public UIWindowManager()
    {
        Singleton = this;
        UIAnchorObject = FindAnchors("NGUIRootUI");
        GameAnchorObject = FindAnchors("NGUIRootGameArea");
    }

    /// <summary>
    /// The anchors under the root, made when the scene lacks them.
    /// </summary>
    private static GameObject[] FindAnchors(string rootName)
    {
        GameObject root = GameObject.Find(rootName);
        if (root == null)
        {
            root = new GameObject(rootName);
        }
        string[] names = { "TopAnchor", "CenterAnchor", "BottomAnchor" };
        GameObject[] anchors = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Transform anchor = root.transform.Find(names[i]);
            if (anchor == null)
            {
                anchor = new GameObject(names[i]).transform;
                anchor.parent = root.transform;
                anchor.localPosition = Vector3.zero;
                anchor.localScale = Vector3.one;
            }
            anchors[i] = anchor.gameObject;
        }
        return anchors;
    }

    public T CreateWindow<T>() where T : UIWindow, new()
    {
        return CreateWindow<T>(typeof(T).Name);
    }

    public T CreateWindow<T>(string prefabName) where T : UIWindow, new()
    {
        UIWindow made;
        if (m_windows.TryGetValue(prefabName, out made))
        {
            return (T)made;
        }
        T window = new T();
        return CreateWindow<T>(window, prefabName, window.GetDefaultAnchor(), true, true);
    }

    /// <summary>
    /// bHide: the window starts hidden; bCache: GetUIWindow and IsVisible find it by its name.
    /// </summary>
    public T CreateWindow<T>(string prefabName, Anchor anchor, bool bHide, bool bCache) where T : UIWindow, new()
    {
        UIWindow made;
        if (m_windows.TryGetValue(prefabName, out made))
        {
            return (T)made;
        }
        return CreateWindow<T>(new T(), prefabName, anchor, bHide, bCache);
    }

    /// <summary>
    /// Makes the window's object under the anchor and runs OnCreate; a window already made
    /// under the name is returned by the callers as it is, so OnCreate runs once.
    /// </summary>
    private T CreateWindow<T>(T window, string prefabName, Anchor anchor, bool bHide, bool bCache) where T : UIWindow
    {
        GameObject obj = Object.Instantiate(Resources.Load("UIPerfab/" + prefabName)) as GameObject;
        obj.name = prefabName;
        GameObject[] anchors = window.GetDefaultCamera() == UIWindow.WindowCamera.UICamera ? UIAnchorObject : GameAnchorObject;
        obj.transform.parent = anchors[(int)anchor].transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        if (bHide)
        {
            obj.SetActive(false);
        }

        window.mUIObject = obj;
        window.prefabName = prefabName;
        if (bCache)
        {
            m_windows[prefabName] = window;
        }
        m_windowList.Add(window);
        window.OnCreate();
        if (!bHide)
        {
            window.ShowWindow();
        }
        return window;
    }

    /// <summary>
    /// The window named after T, made on first use.
    /// </summary>
    public T GetUIWindow<T>() where T : UIWindow, new()
    {
        return CreateWindow<T>();
    }

    /// <summary>
    /// The window whose object holds trans, or null.
    /// </summary>
    public UIWindow GetWindowOf(Transform trans)
    {
        for (; trans != null; trans = trans.parent)
        {
            UIWindow window = m_windowList.Find(w => w.mUIObject == trans.gameObject);
            if (window != null)
            {
                return window;
            }
        }
        return null;
    }

    public bool IsVisible<T>() where T : UIWindow
    {
        UIWindow window;
        return m_windows.TryGetValue(typeof(T).Name, out window) && window.Visible;
    }

    /// <summary>
    /// Runs OnUpdate of each shown window; called by the application every frame.
    /// </summary>
    public void Update()
    {
        foreach (UIWindow window in m_windowList.ToArray())
        {
            if (window.Visible)
            {
                window.OnUpdate();
            }
        }
    }
}
