using kii;
using UnityEngine;

/// <summary>
/// The challenge list, with the pet slots beside it: slot i ("PetPosition" + i) shows its lock
/// until PetManager has opened it. The ranking loads from the server; each row shows a player and a
/// score. Back returns to the map.
/// </summary>
public class UIChallengeList : UIWindow
{
    public void RefreshPetPosition()
    {
        for (int i = 1; i <= 2; i++)
        {
            GetChildComponent<Transform>("PetPosition" + i).FindComponent<Transform>("Lock").gameObject.SetActive(i > DB.GetInt("PetPositionCount"));
        }
    }

    public void InitCloudData()
    {
        RankManager.Singleton.LoadRank();
    }

    public void RefreshList()
    {
        Transform list = GetChildComponent<Transform>("List");
        for (int i = list.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(list.GetChild(i).gameObject);
        }
        int rank = 1;
        foreach (KiiObject row in RankManager.Singleton.RankList)
        {
            GameObject item = new GameObject("Rank" + rank);
            item.transform.parent = list;
            item.AddComponent<UILabel>().text = rank + ". " + row.Get<string>("user") + " " + row.Get<long>("score");
            rank++;
        }
    }

    /// <summary>
    /// A locked pet slot offers to buy it.
    /// </summary>
    public override void OnShow()
    {
        GlobalVars.CurAppFlow = TAppFlow.ChallengeScreen;
        RefreshPetPosition();
        AddChildComponentMouseClick("PetPosition1", OnPetPosition1);
        AddChildComponentMouseClick("PetPosition2", OnPetPosition2);
        AddChildComponentMouseClick("StartBtn", OnStart);
    }

    /// <summary>
    /// Today's challenge starts once a day, from its first level (the stages serve as its levels).
    /// </summary>
    private void OnStart()
    {
        if (!ChallengeManager.HasChallengeToday())
        {
            return;
        }
        LocalUser.Current.LastClickChallengeStartDay = GlobalVars.TimeNow.DayOfYear;
        DB.SetInt("LastClickChallengeStartDay", LocalUser.Current.LastClickChallengeStartDay);
        ChallengeManager.CurrChallengeProgress = 0;
        GlobalVars.CurStageNum = 1;
        GlobalVars.CurStageData = StageData.CreateStageData();
        GlobalVars.CurStageData.LoadCurrentStage();
        HideWindow();
        GlobalVars.CurAppFlow = TAppFlow.GameMode_Challenge;
        UILoading.ShowLoading(() =>
        {
            BaseApplication.BaseSingleton.ChangeStateNextFrame(StateEnum.Game);
            GlobalVars.EnterGame();
        });
    }

    private void OnPetPosition1()
    {
        OnPetPosition(1);
    }

    private void OnPetPosition2()
    {
        OnPetPosition(2);
    }

    private void OnPetPosition(int index)
    {
        if (index > DB.GetInt("PetPositionCount"))
        {
            UIWindowManager.Singleton.GetUIWindow<UIBuyPetPosition>().BuyPosition(index);
        }
    }

    public void OnBack(GameObject sender)
    {
        HideWindow();
        GlobalVars.CurAppFlow = TAppFlow.Map;
        HudManager.Instance.ShowMapItems();
    }
}
