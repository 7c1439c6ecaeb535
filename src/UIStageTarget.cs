/// <summary>
/// The stage's goal banner over the board. In GameFailed mode it tells that the level is lost.
/// </summary>
public class UIStageTarget : UIWindow
{
    public enum TargetMode
    {
        StageTarget,
        GameFailed,
    }

    public TargetMode Mode = TargetMode.StageTarget;

    public override void OnShow()
    {
        base.OnShow();
        GetChildComponent<UnityEngine.Transform>("TargetBoard").gameObject.SetActive(Mode == TargetMode.StageTarget);
        GetChildComponent<UnityEngine.Transform>("FailedBoard").gameObject.SetActive(Mode == TargetMode.GameFailed);
    }
}
