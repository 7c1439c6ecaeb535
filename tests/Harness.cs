using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests' host until Match3Application joins the build: the start's scene and input commands,
// with a small application whose map and level states hold the pop-up stack.
public static class Harness
{
    public static void Start()
    {
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "match3-tests", Guid.NewGuid().ToString("N"));
        LocalUser.Current = new LocalUser();
        // Delayed calls left by an earlier test's world do not run in this one.
        ((System.Collections.IList)typeof(Timer).GetField("m_delayFuncs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        Host.Start(typeof(TestApplication));
    }

    public static string Run(string commands)
    {
        StringWriter output = new StringWriter();
        foreach (string line in commands.Split('\n'))
        {
            if (line.Trim().Length > 0)
            {
                Host.Execute(line.Trim(), output);
            }
        }
        return output.ToString();
    }
}

public class TestApplication : BaseApplication
{
    public TestApplication()
    {
        CalcWH();
    }

    protected override State DoCreateState(int state)
    {
        return state == (int)StateEnum.Login ? (State)new TestLoginState() : new TestGameState();
    }

    public override void Init()
    {
        base.Init();
        GlobalVars.cameraGame = GameObject.Find("NGUIRootGameArea/Camera");
        GlobalVars.cameraUI = GameObject.Find("NGUIRootUI/CameraUI");
        new UIWindowManager();
        GlobalVars.Ads = new LandeTroAdapter();
        typeof(FlyEffectManager).GetProperty("Singleton").SetValue(null, null);
        FlyEffectManager.CheckInit();
        ChangeState((int)StateEnum.Login);
    }

    // As Match3Application runs its managers.
    protected override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        FlyEffectManager.Singleton.Update();
        FlyEffectManager.Singleton.FixedUpdate();
    }
}

public class TestLoginState : LoginState
{
    public int BackKeys;

    public override void OnBackKey()
    {
        BackKeys++;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        Instance = this;
    }

    public override void PopChallengeListUI() { }
    public override void PopUpStoreUI(UIStore.StoreTab tabIndex = UIStore.StoreTab.COIN, bool popsub = true) { }
    public override void PopUpStageInfo() { }
    public override void PopUpInviteFriend() { }
}

public class TestGameState : GameState
{
    public override void OnCreate()
    {
        base.OnCreate();
        Instance = this;
    }

    public override void PopUpQuitGameUI(bool confirm = true) { }
    protected override void QuitChallenge(bool submitData = true) { }
    public override void QuitGame() { }
    public override void PopUpGameEndUI() { }
    public override void PopUpGameEndSpecialUI() { }
    public override void PopUpRetryUI(bool bShowReduceHeart = true) { }
    public override void PopUpChallengeStageUI(bool refresh = true) { }
    public override void PopUpStoreUI(UIStore.StoreTab tabIndex = UIStore.StoreTab.COIN, bool popsub = true) { }
    public override void PopUpStageInfo() { }
    public override void BackToMap() { }
}
