/*
 * Variant of the add-friend window that starts the nomination fetch whenever it is shown and adds
 * a one-key button that sends requests to every listed player.
 */
using UnityEngine;

/// <summary>
/// 推荐好友界面
/// </summary>
class UIAddFriendRecommend : UIAddFriend
{
    UIButton m_oneKeyAddBtn;


    public override void OnCreate()
    {
        base.OnCreate();
        m_oneKeyAddBtn = this.GetChildComponent<UIButton>("OneKeyBtn");
        AddChildComponentMouseClick("OneKeyBtn", OneKeyAddBtn);
        AddChildComponentMouseClick("CancelBtn", () => { MapController.Instance.OnStageClicked(0); });

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();        
        m_oneKeyAddBtn.isEnabled = true;
        ShowAddFriendUI();
    }

    private void OneKeyAddBtn()
    {
        if (LocalUser.Current.NeedChangeName())
        {
            UIWindowManager.Singleton.GetUIWindow<UIChangeName>().ShowChangeNameUI(Localization.Get("UIAddFriendChangeName"), () => { });
            return;
        }

        // Each active row shows a nomination, so OnAddFriend gets that row's index; after the loop
        // the button is disabled and the popup closed.
        for (int i = 0; i < m_list.Count; i++)
        {
            if (m_list[i].gameObject.activeSelf)
            {
                OnAddFriend(i);
            }
        }
        m_oneKeyAddBtn.isEnabled = false;
        LoginState.Instance.ClosePopUpWindow();
    }
}
