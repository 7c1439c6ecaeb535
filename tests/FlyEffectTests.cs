/*
 * Tests for the fly-effect manager, driven as its in-game callers use it. Each test loads the map,
 * starts a flight, a tween or a pooled particle, then advances the engine clock with
 * Engine.RunSeconds and checks where the flying object ended and whether its callback ran. Flying
 * finds a flight's moving transform by its sprite name. NewObj and Widget build the start and end
 * points. The last test checks the overlay dump from a full run of the program.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The fly effects of the started program, called as their callers call them; Match3Application
// makes the manager and runs it each frame.
public class FlyEffectTests
{
    static FlyEffectManager StartFly()
    {
        // Loading the map builds the application, which creates the fly-effect singleton returned
        // here.
        Harness.Map();
        return FlyEffectManager.Singleton;
    }

    static Transform Flying(string panel, string spriteName)
    {
        // The moving transform is the parent of the sprite with that name. First throws if no such
        // sprite is under the panel.
        return GameObject.Find(panel).GetComponentsInChildren<UISprite>().First(s => s.spriteName == spriteName).transform.parent;
    }

    static GameObject NewObj(string name, Vector3 pos)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = pos;
        return obj;
    }

    [Fact]
    public void C1_GiftGuidePresetFlightLandsThenCallsBack()
    {
        FlyEffectManager fly = StartFly();
        Vector3 to = new Vector3(100, 200, 0);
        Vector3 landed = Vector3.zero;
        // As UIGift.OnConfirm flies the reward icon to the progress bar.
        float cbTime = fly.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, "EndRewardEffect", "GiftGuidFly", new Vector2(0, -300), (Vector2)to, 0, 0, () =>
        {
            landed = Flying("OverLayWindow", "EndRewardEffect").localPosition;
        });
        Engine.RunSeconds(cbTime + 0.2f);
        Assert.True(landed == to);
        Assert.Equal(0, fly.GetFlyingEffectCount());
    }

    [Fact]
    public void C2_CollectTargetCopyScalesInThenOriginalShows()
    {
        FlyEffectManager fly = StartFly();
        GameObject target = NewObj("Target", Vector3.zero);
        target.AddComponent<UISprite>();
        target.transform.localScale = new Vector3(2, 2, 1);
        Transform copy = null;
        Vector3 copyScale = Vector3.zero;
        // As UIStageInfo shows each collect target once the stage board is in.
        copy = fly.AddTweenerAnim("UICollectTarget", target.transform, () => { copyScale = copy.localScale; });
        Assert.False(target.activeSelf);
        Engine.RunSeconds(1f);
        Assert.True(copyScale == new Vector3(2, 2, 1));
        Assert.True(copy == null);
        Assert.True(target.activeSelf);
    }

    [Fact]
    public void C3_BoardParticleComesBackFromPoolAndFlies()
    {
        FlyEffectManager fly = StartFly();
        // As GameBlock emits and recycles a bee's particle.
        ParticleSystem bee = fly.GetAPartile("BeeEffect", null);
        bee.gameObject.SetActive(true);
        bee.Play(true);
        // The particle is put back in the pool, so the flight must reuse this same instance. The
        // callback reads its position, so the test passes only if that happens. Its start size is
        // also reset to Factor3D.
        fly.AddParticleToFreeList("BeeEffect", bee);
        Vector3 landed = Vector3.zero;
        fly.AddFlyPartile("BeeEffect", Vector3.zero, new Vector3(0, 300, 0), 0.5f, null, () => { landed = bee.transform.localPosition; });
        Engine.RunSeconds(1f);
        Assert.True(landed == new Vector3(0, 300, 0));
        Assert.Equal(BaseApplication.BaseSingleton.Factor3D, bee.startSize);
    }

    [Fact]
    public void C4_HomingFlightReachesTheTarget()
    {
        FlyEffectManager fly = StartFly();
        // Attraction toward y = 500 starts only 0.3 seconds after the start time, after an initial
        // push to the right and down.
        FlyAttractor attr = new FlyAttractor { attractor = new Vector2(0, 500), attractorAcc = 400, gravity = 100, startTime = Time.realtimeSinceStartup, startAttractWaitTime = 0.3f, startSpeed = new Vector2(200, -100) };
        float arrivedY = 0;
        fly.AddFlyEffectWithAttractor(attr, "Coin", Vector2.zero, () => { arrivedY = Flying("FlyPanel", "Coin").localPosition.y; });
        Engine.RunSeconds(3f);
        // The flight is counted as arrived once it passes the attractor's height, and the manager
        // then reports that the stage-end check must wait for flights.
        Assert.True(arrivedY > 500);
        Assert.True(fly.NeedWaitFlyingToCheckStageFinish);
    }

    [Fact]
    public void ADelayedScaleFlightLandsBeforeItCallsBack()
    {
        FlyEffectManager fly = StartFly();
        Vector3 landed = Vector3.zero;
        // After 1.5 seconds the sprite must be at the end point before the callback runs.
        fly.AddFlyEffectWithScale(EffectSprite.UISingleSpriteOnUI, "Coin", Vector2.zero, new Vector2(0, 300), Vector3.one, Vector3.one, 1, 1, 0.5f, 0.5f, () => { landed = Flying("OverLayWindow", "Coin").localPosition; });
        Engine.RunSeconds(1.5f);
        Assert.True(landed == new Vector3(0, 300, 0));
    }

    [Fact]
    public void C4_ReverseParticleFliesDownToItsTargetInTheGivenOverlay()
    {
        FlyEffectManager fly = StartFly();
        ParticleSystem spark = fly.GetAPartile("BeeEffect", null);
        fly.AddParticleToFreeList("BeeEffect", spark);
        // Mirrors the homing case downward, starting upward and pulled to y = -300. The particle
        // must end below the target and under the given overlay window.
        FlyAttractor attr = new FlyAttractor { attractor = new Vector2(0, -300), attractorAcc = 500, gravity = 100, startTime = Time.realtimeSinceStartup, startAttractWaitTime = 0.3f, startSpeed = new Vector2(0, 200) };
        float arrivedY = 0;
        Transform parent = null;
        fly.AddFlyPartileWithAttractorReverse(attr, "BeeEffect", Vector2.zero, () => { arrivedY = spark.transform.localPosition.y; parent = spark.transform.parent; });
        Engine.RunSeconds(3f);
        Assert.True(arrivedY < -300);
        Assert.Same(fly.overlayWindow.transform, parent);
    }

    [Fact]
    public void BurstReportsEachArrivalsOwnIndex()
    {
        FlyEffectManager fly = StartFly();
        GameObject to = NewObj("Coins", new Vector3(0, 0.1f, 0));
        to.AddComponent<UISprite>().spriteName = "Coin";
        List<int> arrived = new List<int>();
        Camera camera = GameObject.Find("NGUIRootUI/CameraUI").GetComponent<Camera>();
        // A request for 4 yields two arrivals, indexed 1 and 2. Sorting makes the check
        // independent of arrival order.
        fly.PlayFlyEffectWithCount(camera, NewObj("From", new Vector3(0, -0.1f, 0)).transform, to.transform, 4, (count, index) => arrived.Add(index), EffectCase.Attractor);
        Engine.RunSeconds(5f);
        Assert.Equal(new[] { 1, 2 }, arrived.OrderBy(i => i));
    }

    [Fact]
    public void TheSoundACallerPassesPlaysWithTheFlight()
    {
        FlyEffectManager fly = StartFly();
        // The shared list of played sounds is cleared first, so only this flight's sound can
        // appear.
        AudioController.SoundsPlayed.Clear();
        fly.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, "Coin", "HalloweenRewardFly", "ScoreGetStar", Vector3.zero, new Vector3(0, 300, 0), 0, 0, null);
        Engine.RunSeconds(1f);
        Assert.Contains("ScoreGetStar", AudioController.SoundsPlayed);
    }

    static Transform Widget(string name, Vector3 localPos)
    {
        Transform widget = new GameObject(name).transform;
        // Widgets hang under the UI center anchor, so their local positions are in UI pixels.
        widget.parent = GameObject.Find("NGUIRootUI/CenterAnchor").transform;
        widget.localPosition = localPos;
        widget.gameObject.AddComponent<UISprite>().spriteName = "BoxGold";
        return widget;
    }

    [Fact]
    public void C3_EatEffectGoesBackToThePoolAndIsReused()
    {
        FlyEffectManager fly = StartFly();
        Transform board = new GameObject("Board").transform;
        // As GameArea plays an eaten piece's effect where it stood.
        ParticleSystem eat = fly.AddPartile(CapsConfig.EatEffect, "Eat", 100, 200, board);
        Engine.RunSeconds(5f);
        Assert.False(eat.gameObject.activeSelf);
        Assert.Same(eat, fly.AddPartile(CapsConfig.EatEffect, "Eat", 100, 200, board));
        Assert.True(eat.gameObject.activeSelf);
    }

    [Fact]
    public void C4_BurstStartsAtItsSourceWidgetAndLandsWithinTwoSeconds()
    {
        FlyEffectManager fly = StartFly();
        Transform from = Widget("Item1", new Vector3(125, -300, 0));
        Transform to = Widget("Coins", new Vector3(0, 200, 0));
        int landed = 0;
        // As HudManager flies coins into the top bar.
        fly.PlayFlyEffectWithCount(GameObject.Find("NGUIRootUI/CameraUI").GetComponent<Camera>(), from, to, 10, (count, index) => landed++, EffectCase.Attractor, EffectSprite.UISingleSpriteOnUI);
        List<UISprite> coins = GameObject.Find("OverLayWindow").GetComponentsInChildren<UISprite>().ToList();
        // A request for 10 coins creates 5 flying sprites at once. Each starts within a pixel of
        // the source widget: 2 world units over 1136 pixels gives 568 pixels per unit.
        Assert.Equal(5, coins.Count);
        // Within a pixel: the UI root spans 2 world units over the 1136 pixels.
        Assert.All(coins, s => Assert.InRange(((Vector2)(s.transform.position - from.position)).magnitude * 568, 0f, 1f));
        Engine.RunSeconds(2f);
        Assert.Equal(5, landed);
    }

    [Fact]
    public void HalloweenClaimFliesTheCoinIconForGoldAndNoOtherFlightsSprite()
    {
        string data = StartTests.NewData();
        StartTests.Save(data, () =>
        {
            DB.SetInt("StageAvailableCount", 20);
            // Here the open date is written with the invariant culture.
            DB.SetString("Key_User_Open_DateHalloween", DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture));
            DB.SetInt("Key_FinishStageIdHalloween", 5);
        });
        string output = StartTests.Play(data, "wait 1;click UILogin/StartBtn;wait 1;click MainBtn;click FestivalBtn;wait 5.5;click UIHalloweenReward/ButtonGetReward;wait 0.2;show");
        // This takes the text from the last overlay header up to the next window header. The
        // claim's flying sprites must be the gold coin icon, with no unnamed sprite and no gift
        // picture.
        string flying = output.Substring(output.LastIndexOf("[OverLayWindow]") + 1);
        flying = flying.Substring(0, flying.IndexOf('['));
        Assert.Contains("UISingle : BoxGold", flying);
        Assert.DoesNotContain("None", flying);
        Assert.DoesNotContain("gift_1", flying);
    }
}
