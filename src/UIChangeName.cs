using System;

/// <summary>
/// Asks the player for a name: "OKBtn" saves a non-empty "NameInput" as the display name,
/// uploads it and closes; "CloseBtn" closes.
/// </summary>
public class UIChangeName : UIWindow
{
    private Action m_onChanged;

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("OKBtn", () =>
        {
            string name = GetChildComponent<UIInput>("NameInput").value.Trim();
            if (name == "")
            {
                return;
            }
            LocalUser.Current.DisplayName = name;
            DB.SetString("DisplayName", name);
            CloudLoginManager.Instance.UploadUserData();
            mCurGameState.ClosePopUpWindow();
            m_onChanged();
        });
        AddChildComponentMouseClick("CloseBtn", () =>
        {
            mCurGameState.ClosePopUpWindow();
        });
    }

    public void ShowChangeNameUI(string tip, Action onChanged)
    {
        m_onChanged = onChanged;
        GetChildComponent<UILabel>("TipLabel").text = tip;
        GetChildComponent<UIInput>("NameInput").value = LocalUser.Current.DisplayName;
        mCurGameState.PopUpSubWindow(this);
    }

    /// <summary>
    /// The back key closes it as its close button does.
    /// </summary>
    public void OnBack()
    {
        mCurGameState.ClosePopUpWindow();
    }
}
