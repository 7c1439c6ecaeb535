using System;

/// <summary>
/// A message with an OK button, opened as the current state's pop-up; as a sub-window it keeps
/// the window below shown. OK closes it, then runs the callback.
/// </summary>
public class UIMessageBox : UIWindow
{
    private Action m_onOk;

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("OkBtn", OnOkClicked);
    }

    public static void Show(string text, bool bSubWindow = true, Action onOk = null, string titleKey = "UIMessageTitle")
    {
        UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
        box.m_onOk = onOk;
        box.GetChildComponent<UILabel>("Title").text = Localization.Get(titleKey);
        box.GetChildComponent<UILabel>("Message").text = text;
        if (bSubWindow)
        {
            BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(box);
        }
        else
        {
            BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(box);
        }
    }

    private void OnOkClicked()
    {
        BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        Action onOk = m_onOk;
        m_onOk = null;
        if (onOk != null)
        {
            onOk();
        }
    }
}
