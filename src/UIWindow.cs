using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A window: the UI object made from the prefab "UIPerfab/" + prefabName, and the hooks that
/// the window classes override. UIWindowManager makes the object and runs OnCreate once.
/// </summary>
public class UIWindow
{
    public enum WindowCamera
    {
        UICamera,
        GameCamera,
    }

    public enum UIWindowStateEnum
    {
        Hide,
        Show,
    }

    public GameObject mUIObject;
    public string prefabName;
    public UIWindowStateEnum uiWindowState = UIWindowStateEnum.Hide;

    private Action m_showCallback;
    private Action m_hideCallback;
    private List<UIButton> m_disabledButtons = new List<UIButton>();

    public bool Visible
    {
        get { return mUIObject != null && mUIObject.activeSelf; }
    }

    /// <summary>
    /// The camera that draws this window.
    /// </summary>
    public Camera CurCamera
    {
        get
        {
            GameObject camera = GetDefaultCamera() == WindowCamera.UICamera ? GlobalVars.cameraUI : GlobalVars.cameraGame;
            return camera.GetComponent<Camera>();
        }
    }

    protected State mCurGameState
    {
        get { return BaseApplication.BaseSingleton.mCurGameState; }
    }

    public virtual UIWindowManager.Anchor GetDefaultAnchor()
    {
        return UIWindowManager.Anchor.Center;
    }

    public virtual WindowCamera GetDefaultCamera()
    {
        return WindowCamera.UICamera;
    }

    public virtual void OnCreate()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnUpdate()
    {
    }

    /// <summary>
    /// Runs when the state closes this window as its pop-up (not when a pop-up above hides it).
    /// </summary>
    public virtual void OnCloseWindow()
    {
    }

    public virtual void OnShowEffectPlayOver()
    {
    }

    /// <summary>
    /// Called by a show effect on a child of the window when it finishes.
    /// </summary>
    public virtual void OnShowEffectPlayOver(string effectName)
    {
    }

    public virtual void OnHideEffectPlayOver()
    {
    }

    /// <summary>
    /// The callback runs once, after the next show.
    /// </summary>
    public void SetShowWindowCallback(Action callback)
    {
        m_showCallback = callback;
    }

    /// <summary>
    /// The callback runs once, after the next hide.
    /// </summary>
    public void SetHideWindowCallback(Action callback)
    {
        m_hideCallback = callback;
    }

    public void ShowWindow(Action callback = null)
    {
        if (callback != null)
        {
            m_showCallback = callback;
        }
        mUIObject.SetActive(true);
        EnableColliders(true);
        uiWindowState = UIWindowStateEnum.Show;
        OnShow();
        OnShowEffectPlayOver();
        Action showCallback = m_showCallback;
        m_showCallback = null;
        if (showCallback != null)
        {
            showCallback();
        }
    }

    /// <summary>
    /// bImmediately skips a hide effect; no effect plays here, so both hide at once.
    /// </summary>
    public void HideWindow(bool bImmediately = false)
    {
        if (Visible)
        {
            mUIObject.SetActive(false);
            uiWindowState = UIWindowStateEnum.Hide;
            OnHide();
            OnHideEffectPlayOver();
        }
        Action hideCallback = m_hideCallback;
        m_hideCallback = null;
        if (hideCallback != null)
        {
            hideCallback();
        }
    }

    public void HideWindow(Action callback)
    {
        m_hideCallback = callback;
        HideWindow(false);
    }

    public T GetChildComponent<T>(string name)
    {
        return UIToolkits.FindComponent<T>(mUIObject.transform, name);
    }

    public T FindComponent<T>(Transform root, string name)
    {
        return UIToolkits.FindComponent<T>(root, name);
    }

    public void AddChildComponentMouseClick(string name, EventDelegate.Callback callback)
    {
        UIToolkits.AddChildComponentMouseClick(mUIObject.transform, name, callback);
    }

    public void AddChildComponentMouseClick(Transform root, string name, EventDelegate.Callback callback)
    {
        UIToolkits.AddChildComponentMouseClick(root, name, callback);
    }

    public void AddChildComponentMouseClick(GameObject obj, EventDelegate.Callback callback)
    {
        UIToolkits.AddChildComponentMouseClick(obj, callback);
    }

    /// <summary>
    /// Turns the window's enabled buttons off, so that a click is not taken twice, or turns back
    /// on those it turned off. The next show turns them back on.
    /// </summary>
    public void EnableColliders(bool enable)
    {
        if (enable)
        {
            foreach (UIButton button in m_disabledButtons)
            {
                button.isEnabled = true;
            }
            m_disabledButtons.Clear();
            return;
        }
        foreach (UIButton button in mUIObject.GetComponentsInChildren<UIButton>(true))
        {
            if (button.isEnabled)
            {
                button.isEnabled = false;
                m_disabledButtons.Add(button);
            }
        }
    }

    protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
    {
        return UnityEngine.Object.Instantiate(original);
    }
}
