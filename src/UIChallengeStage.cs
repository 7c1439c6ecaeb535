using System.Collections.Generic;
using System.Linq;
using kii;

/// <summary>
/// The challenge level's progress window: how far the player has got, with the runner race
/// (UIPassOthers) under it: a level won passes the players the progress now reaches, a level lost
/// ends the run. The next level is set up behind it (a finished level takes no quit); Next plays
/// it, back asks to quit.
/// </summary>
public class UIChallengeStage : UIWindow
{
    public void Refresh()
    {
        GetChildComponent<UILabel>("Progress").text = ChallengeManager.CurrChallengeProgress.ToString();
    }

    public override void OnCreate()
    {
        AddChildComponentMouseClick("NextBtn", OnNext);
        AddChildComponentMouseClick("QuitBtn", OnBack);
    }

    public override void OnShow()
    {
        int progress = ChallengeManager.CurrChallengeProgress;
        bool won = progress == GlobalVars.CurStageNum;
        GetChildComponent<UnityEngine.Transform>("NextBtn").gameObject.SetActive(won);
        GameLogic.Singleton.Init(progress + 1);
        UIPassOthers race = UIWindowManager.Singleton.GetUIWindow<UIPassOthers>();
        race.ShowWindow();
        if (!won)
        {
            race.ChangeRunState(RunState.FailedRunning);
            return;
        }
        // The rank counts the other players with a higher score; those passed are the ones whose
        // score the progress has just reached.
        List<KiiObject> others = RankManager.Singleton.RankList.FindAll(o => o.Get<string>("user") != KiiStore.Open().CurrentUser.UserName);
        race.SetMyPos(1 + others.FindAll(o => o.Get<long>("score") >= progress).Count, 1 + others.FindAll(o => o.Get<long>("score") > progress).Count);
        foreach (KiiObject passed in others.FindAll(o => o.Get<long>("score") == progress))
        {
            // The runner's head shows the passed player's head picture and name; none is given
            // once all five runners are out.
            string user = passed.Get<string>("user");
            SocialHeadTexture head = race.AddCompetitor(user);
            if (head != null)
            {
                KiiUser account = KiiStore.Open().QueryUsers(u => u.UserName == user).FirstOrDefault();
                head.TryDisplayHead(account == null ? null : account.Get<string>("HeadUrl"));
                UILabel name = UIToolkits.FindComponent<UILabel>(head.transform, "UserName");
                name.text = user;
                name.gameObject.SetActive(true);
            }
        }
        race.ChangeRunState(RunState.Passing);
    }

    public override void OnHide()
    {
        UIWindowManager.Singleton.GetUIWindow<UIPassOthers>().HideWindow(true);
    }

    private void OnNext()
    {
        GameState.Instance.ClosePopUpWindow(true, false);
        GameLogic.Singleton.PlayStartEffect();
    }

    public void OnBack()
    {
        GameState.Instance.PopUpQuitGameUI();
    }
}
