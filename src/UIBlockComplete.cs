/*
 * Popup confirming that a map blocker can be unlocked, showing the player's stars against the
 * stars it needs. Confirming unlocks the blocker, refreshes the map portals and closes the popup;
 * cancelling only closes it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using static BaseApplication;

public class UIBlockComplete : UIWindow
{
    private UILabel m_starCount;
    private UISprite m_dialogImg;
    private UILabel m_dialogContent;

    public UIBlockComplete() { }
    public override void OnCreate()
    {
        base.OnCreate();
        m_starCount = GetChildComponent<UILabel>("StarCount");
        m_dialogContent = GetChildComponent<UILabel>("DialogContent");
        m_dialogImg = GetChildComponent<UISprite>("DialogImg");

        AddChildComponentMouseClick("ConfirmBtn", () =>
        {
            // When the unlocked area starts at its first stage, a flag is set and persisted so the
            // area tip plays later.
            if (MapController.Instance.IsAreaFirstStage())
            {
                GlobalVars.NeedPlayArearTip = 1;
                DB.SetInt("NeedPlayArearTip", GlobalVars.NeedPlayArearTip);
            }
            MapController.Instance.UnlockBlocker();
            MapController.Instance.RefreshPortals();
            LoginState.Instance.ClosePopUpWindow();
        });

        AddChildComponentMouseClick("CancelBtn", () =>
        {
            LoginState.Instance.ClosePopUpWindow();
        });

        if (BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    private void LoadTips()
    {
    }

    public override void OnShow()
    {
        base.OnShow();

        // The cancel button is optional in the layout, so its absence is checked before hiding it.
        if (GetChildComponent<Transform>("CancelBtn") != null)
        {
            GetChildComponent<Transform>("CancelBtn").gameObject.SetActive(false);
        }

        // Sums the stars of only the first StageAvailableCount stages, shown in an NGUI colour
        // tag, over the blocker's required star count.
        m_starCount.text =
            "[88ff88]" + LocalUser.Current.StageStars.Take(LocalUser.Current.StageAvailableCount).Sum() + "[-]/"
            + CapsConfig.Blockers[GlobalVars.CurBlockerIndex].UnLockStar;
    }
}
