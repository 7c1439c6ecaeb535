// The start's host: does the part of the Unity player. It makes the scene's root objects that the
// game finds by name, adds the application, steps frames and turns input lines into the player's
// taps, drags, keys and looks.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    public static void CreateScene()
    {
        Engine.Reset();
        GameObject gameRoot = new GameObject("NGUIRootGameArea");
        gameRoot.AddComponent<UIRoot>();
        NewChild(gameRoot, "Camera").AddComponent<Camera>();
        GameObject uiRoot = new GameObject("NGUIRootUI");
        uiRoot.AddComponent<UIRoot>();
        NewChild(uiRoot, "CameraUI").AddComponent<Camera>();
        NewChild(uiRoot, "CenterAnchor");
        GameObject loadingPanel = new GameObject("LoadingPanel");
        loadingPanel.AddComponent<UIPanel>();
        TweenAlpha fade = loadingPanel.AddComponent<TweenAlpha>();
        // The loading panel's alpha tween runs from opaque to clear but starts disabled, so the
        // panel stays fully shown until something enables the tween.
        fade.from = 1f;
        fade.to = 0f;
        fade.enabled = false;
        NewChild(loadingPanel, "LoadingHead").AddComponent<UISprite>();
        NewChild(loadingPanel, "LoadingBar").AddComponent<UISprite>();
    }

    public static GameObject NewChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public static void Start(Type application)
    {
        CreateScene();
        new GameObject(application.Name).AddComponent(application);
        Engine.Step();
    }

    // Runs commands until the input ends or says quit, then quits the way the device would; or until
    // the game itself quits.
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Lines are trimmed first, so an indented "# note" is skipped as a comment too.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            // A failing command prints one "error:" line and the loop goes on with the next line.
            try
            {
                Execute(line, output);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            output.Flush();
            // When the game asked to quit during this command, Run returns without calling
            // Engine.Quit; "quit" and the end of input both reach Engine.Quit below.
            if (Engine.QuitRequested)
            {
                return;
            }
        }
        Engine.Quit();
        output.Flush();
    }

    public static void Execute(string line, TextWriter output)
    {
        // At most three parts, so "type Name hello world" keeps "hello world" whole as parts[2];
        // repeated spaces make no empty parts, and a missing argument throws on parts[1], which
        // Run prints as an error.
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "click":
                Find(parts[1]).SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                break;
            case "drag":
                GameObject from = Find(parts[1]);
                GameObject to = Find(parts[2]);
                from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                // The drag amount is the world offset from source to target with z dropped; for
                // example, from (1, 2, 0) to (3, 5, 0) sends (2, 3).
                from.SendMessage("OnDrag", (Vector2)(to.transform.position - from.transform.position), SendMessageOptions.DontRequireReceiver);
                to.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
                from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                break;
            case "type":
                // With no text after the name, the input is set to the empty string.
                Find(parts[1]).GetComponent<UIInput>().value = parts.Length > 2 ? parts[2] : "";
                break;
            case "back":
                Engine.PressBack();
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same under any system locale; wait, show
                // and unknown commands return without the extra step below.
                Engine.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                Show(output);
                return;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            default:
                output.WriteLine("error: unknown command " + parts[0]);
                return;
        }
        // Every other command is followed by exactly one engine step, so the game reacts before
        // the next line is read.
        Engine.Step();
    }

    static GameObject Find(string path)
    {
        GameObject go = Engine.FindByPathTail(path);
        if (go == null)
        {
            throw new ArgumentException("nothing at " + path);
        }
        return go;
    }

    // In a level, the board; then the visible windows, the active objects under the UI anchors, each
    // with its active labels and sprites.
    public static void Show(TextWriter output)
    {
        if (BaseApplication.BaseSingleton != null && BaseApplication.BaseSingleton.CurStateEnum == StateEnum.Game && GameLogic.Singleton != null)
        {
            output.WriteLine(GameLogic.Singleton.DumpBoard());
        }
        GameObject uiRoot = GameObject.Find("NGUIRootUI");
        // Each child of the UI root is an anchor and each active child of an anchor is a window;
        // the UI camera and inactive anchors are skipped.
        foreach (Transform anchor in uiRoot.transform)
        {
            if (anchor.name == "CameraUI" || !anchor.gameObject.activeInHierarchy)
            {
                continue;
            }
            foreach (Transform window in anchor)
            {
                if (window.gameObject.activeInHierarchy)
                {
                    ShowWindow(window, output);
                }
            }
        }
    }

    static void ShowWindow(Transform window, TextWriter output)
    {
        output.WriteLine("[" + window.name + "]");
        // Passing false returns only widgets on active objects, and disabled widgets are skipped
        // as well; labels print "path = text", sprites print "path : spriteName", and other
        // widgets print nothing.
        foreach (UIWidget widget in window.GetComponentsInChildren<UIWidget>(false))
        {
            if (!widget.enabled)
            {
                continue;
            }
            if (widget is UILabel label)
            {
                output.WriteLine("  " + PathIn(window, widget.transform) + " = " + label.text);
            }
            else if (widget is UISprite sprite)
            {
                output.WriteLine("  " + PathIn(window, widget.transform) + " : " + sprite.spriteName);
            }
        }
    }

    static string PathIn(Transform root, Transform t)
    {
        string path = t.name;
        // Climbs until the parent is the window, so a widget at Window/Panel/Title gives
        // "Panel/Title"; a transform outside the window climbs to the top of the scene.
        while (t.parent != null && t.parent != root)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }
}
