using System;

/// <summary>
/// The loading screen between the map and a level. ShowLoading covers the screen and, once it
/// has faded in, runs the work behind it; HideLoading takes it away.
/// </summary>
public class UILoading : UIWindow
{
    public const float FadeTime = 0.3f;

    public static void ShowLoading(Action onCovered)
    {
        UILoading loading = UIWindowManager.Singleton.GetUIWindow<UILoading>();
        loading.ShowWindow();
        Timer.AddDelayFunc(FadeTime, () =>
        {
            if (onCovered != null)
            {
                onCovered();
            }
        });
    }

    public static void HideLoading(Action onHidden = null)
    {
        UIWindowManager.Singleton.GetUIWindow<UILoading>().HideWindow(() =>
        {
            if (onHidden != null)
            {
                onHidden();
            }
        });
    }

    // The back key is ignored while the loading screen shows.
    public override void OnShow()
    {
        GlobalVars.IsLoading = true;
    }

    public override void OnHide()
    {
        GlobalVars.IsLoading = false;
    }

    /// <summary>
    /// What a wait on the server answers on each poll.
    /// </summary>
    public enum LoadingResult
    {
        Waiting,
        Suc,
        Failed,
    }

    private Func<LoadingResult> m_poll;
    private Action m_onTimeOut;
    private float m_timeOut;

    /// <summary>
    /// Runs setup and covers the screen, then polls each frame until the poll answers Suc or
    /// Failed; after timeOut seconds of waiting the screen goes and onTimeOut runs.
    /// </summary>
    public static void ShowLoadingWaitServer(Func<LoadingResult> poll, float timeOut, Action setup, Action onTimeOut)
    {
        UILoading loading = UIWindowManager.Singleton.GetUIWindow<UILoading>();
        setup();
        loading.m_poll = poll;
        loading.m_onTimeOut = onTimeOut;
        loading.m_timeOut = Timer.GetSysTimeSinceStartUp() + timeOut;
        loading.ShowWindow();
    }

    public override void OnUpdate()
    {
        if (m_poll == null)
        {
            return;
        }
        LoadingResult result = m_poll();
        if (result != LoadingResult.Waiting)
        {
            m_poll = null;
            HideWindow();
        }
        else if (Timer.GetSysTimeSinceStartUp() > m_timeOut)
        {
            m_poll = null;
            HideWindow();
            m_onTimeOut();
        }
    }
}
