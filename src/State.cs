using System.Collections.Generic;

/// <summary>
/// A state of the application and its pop-up stack. Opening a pop-up over another hides the
/// one below (a sub-window keeps it shown); closing the top shows the one below again.
/// </summary>
public class State
{
    protected UIWindow m_popUpWindow;
    protected Stack<UIWindow> m_popUpWindowStack = new Stack<UIWindow>();
    // Parallel to m_popUpWindowStack: whether the window above each entry is a sub-window.
    private Stack<bool> m_subWindowStack = new Stack<bool>();

    public int SubWindowCount { get; private set; }

    public UIWindow GetPopUpWindow()
    {
        return m_popUpWindow;
    }

    public virtual void PopUpWindow(UIWindow pWindow)
    {
        PushPopUpWindow(pWindow, false);
    }

    public virtual void PopUpSubWindow(UIWindow pWindow)
    {
        PushPopUpWindow(pWindow, true);
    }

    private void PushPopUpWindow(UIWindow pWindow, bool bSub)
    {
        if (pWindow == m_popUpWindow)
        {
            if (!pWindow.Visible)
            {
                pWindow.ShowWindow();
            }
            return;
        }
        if (m_popUpWindow != null)
        {
            m_popUpWindowStack.Push(m_popUpWindow);
            m_subWindowStack.Push(bSub);
            if (bSub)
            {
                SubWindowCount++;
            }
            else
            {
                m_popUpWindow.HideWindow();
            }
        }
        m_popUpWindow = pWindow;
        pWindow.ShowWindow();
    }

    /// <summary>
    /// Hides the top pop-up and shows the one below it. bClose runs the window's OnCloseWindow,
    /// after the hide when bCloseAfterHide is set. False when no pop-up was open.
    /// </summary>
    public virtual bool ClosePopUpWindow(bool bClose = true, bool bCloseAfterHide = true)
    {
        if (m_popUpWindow == null)
        {
            return false;
        }
        UIWindow window = m_popUpWindow;
        if (bClose)
        {
            if (bCloseAfterHide)
            {
                window.SetHideWindowCallback(window.OnCloseWindow);
            }
            else
            {
                window.OnCloseWindow();
            }
        }
        m_popUpWindow = null;
        if (m_popUpWindowStack.Count > 0)
        {
            m_popUpWindow = m_popUpWindowStack.Pop();
            if (m_subWindowStack.Pop())
            {
                SubWindowCount--;
            }
        }
        window.HideWindow();
        if (m_popUpWindow != null && !m_popUpWindow.Visible)
        {
            m_popUpWindow.ShowWindow();
        }
        return true;
    }

    /// <summary>
    /// The windows below the top are hidden and dropped, then the top one is closed.
    /// </summary>
    public void CloseAllPopUpWindow()
    {
        while (m_popUpWindowStack.Count > 0)
        {
            UIWindow window = m_popUpWindowStack.Pop();
            m_subWindowStack.Pop();
            if (window.Visible)
            {
                window.HideWindow();
            }
        }
        SubWindowCount = 0;
        ClosePopUpWindow(true, false);
    }

    public virtual void OnCreate()
    {
    }

    public virtual void DoInitState()
    {
    }

    /// <summary>
    /// Leaving the state closes its pop-ups.
    /// </summary>
    public virtual void DoDeInitState()
    {
        CloseAllPopUpWindow();
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnBackKey()
    {
    }

    public virtual void OnLoadLevel()
    {
    }
}
