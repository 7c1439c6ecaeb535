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
        GlobalVars.IsLoading = false;
        UIWindowManager.Singleton.GetUIWindow<UILoading>().HideWindow(() =>
        {
            if (onHidden != null)
            {
                onHidden();
            }
        });
    }
}
