/*
 * Tip popup that shows how many stages remain before the key stage, plus a live countdown. The
 * count is the key stage id minus the highest available stage and is computed once per show. For
 * example, 12 minus 10 gives "2" with "levels left", while any count of 1 or less uses "level
 * left". The countdown label refreshes every update.
 */
using UnityEngine;
using GameDefine;

public class UIChasingTip : UIWindow
{
    private UILabel labelDes;
    private UILabel labelStageCount;
    private UILabel labelCountDown;

    public override void OnCreate()
    {
        base.OnCreate();

        labelDes = this.GetChildComponent<UILabel>("LabelDes");
        labelStageCount = this.GetChildComponent<UILabel>("LabelStageCount");
        labelCountDown = this.GetChildComponent<UILabel>("LabelCountDown");

        // In wide mode the window is shrunk to 84 percent, as in the other chase popups.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.84f, 0.84f, 0.84f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        int count = ChasingManager.Instance.GetKeyStageId() - LocalUser.Current.StageAvailableCount;
        labelStageCount.text = count.ToString();

        if (count > 1)
        {
            labelDes.text = "levels left";
        }
        else
        {
            labelDes.text = "level left";
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        labelCountDown.text = StringHelper.GetTimeCountDownString(ChasingManager.Instance.GetKeyActiveCountDown());
    }
}
