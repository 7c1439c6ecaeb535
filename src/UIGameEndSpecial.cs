/*
 * A game-over popup that lets the player give up the level. When shown, it sets its title from the
 * game's fail reason. The give-up button closes the popup, plays the end animation and a failure
 * sound, briefly shows the stage target window in failed mode, and after a delay opens the retry
 * or challenge screen.
 */
using UnityEngine;

public class UIGameEndSpecial : UIWindow
{
    UILabel m_title;

    public UIGameEndSpecial()
    {
        
    }

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("GiveUpBtn", OnEndGameClicked);

        m_title = GetChildComponent<UILabel>("Title");

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        // Fail reasons other than these two leave the title text unchanged.
        switch (GameLogic.Singleton.GetFailReason())
        {
            case TGameFailReason.CanNotRestore:
                m_title.text = Localization.Get("UICanNotRestore");
                break;
            case TGameFailReason.ScoreNotEnough:
                m_title.text = Localization.Get("UINotEnoughScore");
                break;
            default:
                break;
        }
    }

    void OnEndGameClicked()
    {
        BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        
        GameLogic.Singleton.PlayEndGameAnim();
        GameLogic.Singleton.HideUI();
        UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().Mode = UIStageTarget.TargetMode.GameFailed;
        if (GlobalVars.UseSFX)
        {
            AudioController.PauseMusic(1f);
            AudioController.Play("GameFailed");
            // The music is unpaused 2 seconds after the failure sound starts.
            Timer.AddDelayFunc(2f, () =>
            {
                AudioController.UnpauseMusic(2f);
            });
        }

        // The target window hides 0.3 s after it has finished showing.
        UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().ShowWindow(() =>
        {
            Timer.AddDelayFunc(0.3f, () =>
            {
                UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().HideWindow();
            });
        });

        // The follow-up screen opens 1.3 s after the click, on a timer separate from the target
        // window's callback.
        Timer.AddDelayFunc(1.3f, () =>
        {
            if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge)
            {
                GameState.Instance.PopUpChallengeStageUI();
            }
            else
            {
                GameState.Instance.PopUpRetryUI();
            }
        });

        HudManager.Instance.JustShowMainMenu();

        GameLogic.Singleton.ResumeGame();
        
    }
}
