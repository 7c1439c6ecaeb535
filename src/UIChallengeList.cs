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
