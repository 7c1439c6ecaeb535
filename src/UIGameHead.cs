/// <summary>
/// The level's head: the stage and the steps left.
/// </summary>
public class UIGameHead : UIWindow
{
    public override void OnUpdate()
    {
        GetChildComponent<UILabel>("Stage").text = (FestivalManager.Instance.isFestivalMode ? FestivalManager.Instance.GetCurrentStageId() : GlobalVars.CurStageNum).ToString();
        GetChildComponent<UILabel>("Steps").text = GameLogic.Singleton.PlayingStageData.StepLimit.ToString();
    }
}
