/*
 * A confirmation popup whose sure button clears the piggy through PiggyManager and then closes the
 * popup. In wide mode the window is scaled to 0.84, and OnShow does nothing.
 */
using Assets.Scripts.Support;
using EvtaDex.UI;
using UnityEngine;

public class UIPiggyClear : UIWindow
{

    private UIButton m_sureBtn;

    private UILabel m_des;

    public override void OnCreate()
    {
        m_des = this.GetChildComponent<UILabel>("Des");
        m_sureBtn = this.GetChildComponent<UIButton>("SureBtn");
        AddChildComponentMouseClick("SureBtn", delegate
        {
            PiggyManager.Instance.ClearPiggy();
            LoginState.Instance.ClosePopUpWindow(true, false);
        });

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.84f, 0.84f, 0.84f);
        }
    }

    public override void OnShow()
    {
    }
}
