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

    /// <summary>
    /// The sides of a confirm box's buttons: cancel left and OK right, or the other way.
    /// </summary>
    public enum ButtonMode
    {
        LeftCancle_RightOk,
        LeftOk_RightCancle,
    }

    public static ButtonMode MessageMode = ButtonMode.LeftCancle_RightOk;

    private Action m_onCancel;
    private Action m_onConfirm;

    /// <summary>
    /// A question with two buttons, "CancelBtn" and "ConfirmBtn", showing the texts given; each runs
    /// its callback, which closes the box.
    /// </summary>
    public static void ShowConfirm(string text, bool bSubWindow, Action onCancel, Action onConfirm, string cancelText, string confirmText, string titleKey = "UIMessageTitle")
    {
        UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
        box.m_onCancel = onCancel;
        box.m_onConfirm = onConfirm;
        box.GetChildComponent<UILabel>("Title").text = Localization.Get(titleKey);
        box.GetChildComponent<UILabel>("Message").text = text;
        box.GetChildComponent<UILabel>("CancelBtn").text = cancelText;
        box.GetChildComponent<UILabel>("ConfirmBtn").text = confirmText;
        box.AddChildComponentMouseClick("CancelBtn", box.OnCancelClicked);
        box.AddChildComponentMouseClick("ConfirmBtn", box.OnConfirmClicked);
        float cancelX = MessageMode == ButtonMode.LeftCancle_RightOk ? -150 : 150;
        box.GetChildComponent<UnityEngine.Transform>("CancelBtn").localPosition = new UnityEngine.Vector3(cancelX, -100, 0);
        box.GetChildComponent<UnityEngine.Transform>("ConfirmBtn").localPosition = new UnityEngine.Vector3(-cancelX, -100, 0);
        box.SetConfirmButtons(true);
        if (bSubWindow)
        {
            BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(box);
        }
        else
        {
            BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(box);
        }
    }

    // A confirm box shows its two buttons instead of OK.
    private void SetConfirmButtons(bool bConfirm)
    {
        GetChildComponent<UnityEngine.Transform>("OkBtn").gameObject.SetActive(!bConfirm);
        GetChildComponent<UnityEngine.Transform>("CancelBtn").gameObject.SetActive(bConfirm);
        GetChildComponent<UnityEngine.Transform>("ConfirmBtn").gameObject.SetActive(bConfirm);
    }

    public override void OnHide()
    {
        SetConfirmButtons(false);
    }

    private void OnCancelClicked()
    {
        Action onCancel = m_onCancel;
        m_onCancel = null;
        m_onConfirm = null;
        if (onCancel != null)
        {
            onCancel();
        }
    }

    private void OnConfirmClicked()
    {
        Action onConfirm = m_onConfirm;
        m_onCancel = null;
        m_onConfirm = null;
        if (onConfirm != null)
        {
            onConfirm();
        }
    }

    /// <summary>
    /// The back key cancels a confirm box and answers OK to a message.
    /// </summary>
    public void OnBackKey()
    {
        if (GetChildComponent<UnityEngine.Transform>("ConfirmBtn").gameObject.activeSelf)
        {
            OnCancelClicked();
        }
        else
        {
            OnOkClicked();
        }
    }
}
