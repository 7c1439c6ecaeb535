/*
 * Popup window for the chase event. It caches its child widgets once, and on each show it chooses
 * icons, slider state and texts from the chase manager's current state. The key countdown label is
 * refreshed on every update. Both buttons first play any pending box or key animation on the map
 * and clear its flag so it plays once. Otherwise, the main button either sends the player to the
 * next available stage or, once the chase has ended, just closes the window.
 */
using UnityEngine;
using GameDefine;

public class UIChasingInfo : UIWindow
{
    private Transform iconNormal;
    private Transform iconChasing;
    private Transform iconFinish;
    private Transform iconFailed;
    private UIButton buttonClose;
    private UIButton buttonChasing;
    private UILabel labelDes;
    private UISlider sliderTarget;
    private UILabel labelTargetCount;
    private UILabel labelKeyCountDown;
    private Transform iconSliderFinish;
    private Transform iconCountDown;
    private UILabel buttonLabel;
    private Transform iconSlider;

    /// <summary>
    /// Finds all child widgets by name and wires both buttons. OnShow and OnUpdate dereference
    /// these cached fields, so this must run first.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();

        iconNormal = this.GetChildComponent<Transform>("IconNormal");
        iconChasing = this.GetChildComponent<Transform>("IconChasing");
        iconFinish = this.GetChildComponent<Transform>("IconFinish");
        iconFailed = this.GetChildComponent<Transform>("IconFailed");

        buttonClose = this.GetChildComponent<UIButton>("ButtonClose");
        // Closing the window also plays any pending box or key animation. Each flag is cleared
        // before playing so a later close or button press does not replay it. If both flags are
        // set, both animations play from this one close.
        AddChildComponentMouseClick("ButtonClose", delegate
            {
                LoginState.Instance.ClosePopUpWindow(true);
                if (ChasingManager.Instance.showBoxCreate)
                {
                    ChasingManager.Instance.showBoxCreate = false;
                    MapController.Instance.PlayChasingBox();
                }
                if (ChasingManager.Instance.showKeyCreate)
                {
                    ChasingManager.Instance.showKeyCreate = false;
                    MapController.Instance.PlayChasingKey();
                }
            });

        buttonChasing = this.GetChildComponent<UIButton>("ButtonChasing");
        AddChildComponentMouseClick("ButtonChasing", ButtonChasing);

        labelDes = this.GetChildComponent<UILabel>("LabelDesFailed");
        sliderTarget = this.GetChildComponent<UISlider>("SliderTarget");
        labelTargetCount = this.GetChildComponent<UILabel>("LabelTargetCount");
        labelKeyCountDown = this.GetChildComponent<UILabel>("LabelKeyCountDown");
        iconSliderFinish = this.GetChildComponent<Transform>("SpriteSliderFinish");
        iconCountDown = this.GetChildComponent<Transform>("KeyCountDown");

        // The button's text label is looked up under the chase button rather than the window root.
        buttonLabel = UIToolkits.FindComponent<UILabel>(buttonChasing.transform, "Label");
        iconSlider =  this.GetChildComponent<Transform>("SpriteSliderIcon");

        // In wide mode the whole window is shrunk to 84 percent.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.84f,0.84f,0.84f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        // The view is rebuilt only on show, so a state change while the window is open is not
        // reflected until it is shown again. Only the countdown text updates live.
        RefreshView();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // This is written every frame, even in states where the countdown icon is hidden.
        labelKeyCountDown.text = StringHelper.GetTimeCountDownString(ChasingManager.Instance.GetKeyActiveCountDown());
    }

    /// <summary>
    /// Every branch sets all seven icon objects explicitly, so no visibility from an earlier show
    /// carries over. The slider value and count label are only written where the slider is visible,
    /// and labelDes only where the failed icon is shown. A state not listed here leaves the
    /// previous view unchanged.
    /// </summary>
    private void RefreshView()
    {
        switch (ChasingManager.Instance.State)
        {
            case ChasingManager.ChasingState.UnStart:
                // Not started but already holding a box: this uses the same icons as Fail, with
                // the Chasing_Des4 text and a GO button instead of OK.
                if (ChasingManager.Instance.IsHadBox)
                {
                    iconNormal.gameObject.SetActive(false);
                    iconChasing.gameObject.SetActive(false);
                    iconFinish.gameObject.SetActive(false);
                    iconFailed.gameObject.SetActive(true);
                    iconSliderFinish.gameObject.SetActive(false);
                    iconSlider.gameObject.SetActive(false);
                    iconCountDown.gameObject.SetActive(true);

                    labelDes.text = Localization.Get("Chasing_Des4");
                }
                else
                {
                    iconNormal.gameObject.SetActive(true);
                    iconChasing.gameObject.SetActive(false);
                    iconFinish.gameObject.SetActive(false);
                    iconFailed.gameObject.SetActive(false);
                    iconSliderFinish.gameObject.SetActive(false);
                    iconCountDown.gameObject.SetActive(false);
                    iconSlider.gameObject.SetActive(true);

                    sliderTarget.value = 0;
                    labelTargetCount.text = "0/1";
                }
                buttonLabel.text = Localization.Get("GO");
                break;
            case ChasingManager.ChasingState.StartChasing:
                iconNormal.gameObject.SetActive(true);
                iconChasing.gameObject.SetActive(false);
                iconFinish.gameObject.SetActive(false);
                iconFailed.gameObject.SetActive(false);
                iconSliderFinish.gameObject.SetActive(false);
                iconCountDown.gameObject.SetActive(false);
                iconSlider.gameObject.SetActive(true);

                sliderTarget.value = 0;
                labelTargetCount.text = "0/1";
                buttonLabel.text = Localization.Get("GO");
                break;
            // Holding the box: shows only the chasing icon and the countdown. The slider is hidden
            // and keeps whatever value it had.
            case ChasingManager.ChasingState.GetBox:
                iconNormal.gameObject.SetActive(false);
                iconChasing.gameObject.SetActive(true);
                iconFinish.gameObject.SetActive(false);
                iconFailed.gameObject.SetActive(false);
                iconSliderFinish.gameObject.SetActive(false);
                iconCountDown.gameObject.SetActive(true);
                iconSlider.gameObject.SetActive(false);

                buttonLabel.text = Localization.Get("GO");
                break;
            // GetKey and Finish produce identical completed views with a full slider. The "finish"
            // text is a literal and is not localized.
            case ChasingManager.ChasingState.GetKey:
                iconNormal.gameObject.SetActive(false);
                iconChasing.gameObject.SetActive(false);
                iconFinish.gameObject.SetActive(true);
                iconFailed.gameObject.SetActive(false);
                iconCountDown.gameObject.SetActive(false);
                iconSliderFinish.gameObject.SetActive(true);
                iconSlider.gameObject.SetActive(true);

                sliderTarget.value = 1;
                labelTargetCount.text = "finish";
                buttonLabel.text = Localization.Get("OK");
                break;
            case ChasingManager.ChasingState.Finish:
                iconNormal.gameObject.SetActive(false);
                iconChasing.gameObject.SetActive(false);
                iconFinish.gameObject.SetActive(true);
                iconFailed.gameObject.SetActive(false);
                iconCountDown.gameObject.SetActive(false);
                iconSliderFinish.gameObject.SetActive(true);
                iconSlider.gameObject.SetActive(true);

                sliderTarget.value = 1;
                labelTargetCount.text = "finish";
                buttonLabel.text = Localization.Get("OK");
                break;
            case ChasingManager.ChasingState.Fail:
                iconNormal.gameObject.SetActive(false);
                iconChasing.gameObject.SetActive(false);
                iconFinish.gameObject.SetActive(false);
                iconFailed.gameObject.SetActive(true);
                iconSliderFinish.gameObject.SetActive(false);
                iconSlider.gameObject.SetActive(false);
                iconCountDown.gameObject.SetActive(true);

                labelDes.text = Localization.Get("Chasing_Des5");
                buttonLabel.text = Localization.Get("OK");
                break;
        }
    }

    /// <summary>
    /// Pending box or key animations take priority over the chase state. The popup closes, the
    /// animation plays, and the state-based action is skipped for this click. The box is checked
    /// before the key, so one click plays at most one of them.
    /// </summary>
    private void ButtonChasing()
    {
        if(ChasingManager.Instance.showBoxCreate)
        {
            ChasingManager.Instance.showBoxCreate = false;
            LoginState.Instance.ClosePopUpWindow(true);
            MapController.Instance.PlayChasingBox();
            return;
        }

        if (ChasingManager.Instance.showKeyCreate)
        {
            ChasingManager.Instance.showKeyCreate = false;
            LoginState.Instance.ClosePopUpWindow(true);
            MapController.Instance.PlayChasingKey();
            return;
        }

        switch (ChasingManager.Instance.State)
        {
            case ChasingManager.ChasingState.UnStart:
            case ChasingManager.ChasingState.StartChasing:
            case ChasingManager.ChasingState.GetBox:
                // The target is set to the highest available stage before the heart check, so the
                // no-hearts window knows which stage was clicked.
                GlobalVars.CurStageNum = LocalUser.Current.StageAvailableCount;
                if(!HeartManager.CanUseHeart())
                {
                    UINoMoreHearts.ClickedStageNumber = GlobalVars.CurStageNum;
                    Match3Application.Singleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
                    return;
                }

                // With a heart available, this opens the stage info popup and scrolls the map to
                // that stage.
                LoginState.Instance.PopUpStageInfo();
                MapController.Instance.MoveToStage(GlobalVars.CurStageNum);

                break;
            // Once the chase has ended, the button only closes the popup.
            case ChasingManager.ChasingState.GetKey:
            case ChasingManager.ChasingState.Finish:
            case ChasingManager.ChasingState.Fail:

                LoginState.Instance.ClosePopUpWindow(true);
                break;
        }
    }
}
