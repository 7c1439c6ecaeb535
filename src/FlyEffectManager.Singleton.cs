/*
 * Runs the shared fly-effect system. The first construction becomes the Singleton, and its
 * OnCreate builds the fly panels, the two sprite templates and the lowercase-keyed animation
 * tables. Each Add method, in any part of the class, gets a FlyEffectData from GetFreeFlyEffect,
 * configures it and appends it to m_effectList. Update first tears down entries queued on the
 * previous call through RemoveData. It then advances each remaining entry by its effectCase
 * (attractor physics, straight lerps or timed tweener stages) and queues finished ones. Standalone
 * particles pass through m_delayStartParticles into m_particleMap, and a throttled FixedUpdate
 * returns stopped ones to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fly effect manager.
/// </summary>
public partial class FlyEffectManager {
    /// <summary>
    /// Template under the fly panel. OnCreate deactivates it, and GetFreeFlyEffect clones it
    /// through the pool for the GameElemSprite, GameElemSprite1 and UISIngleSprite kinds. Its
    /// parent is also the default parent for particles.
    /// </summary>
    private GameObject m_flyImgOnGameCamera;
    /// <summary>
    /// Template under the overlay window. OnCreate deactivates it, and GetFreeFlyEffect clones it
    /// for every other sprite kind, including the UI-on-UI kinds that are timed by system time.
    /// </summary>
    private GameObject m_flyImgOnUICamera;
    /// <summary>
    /// Used by AddTweenerAnim's image path to turn an attached transform into a screen position:
    /// the game camera for game-element kinds and the UI camera for the rest.
    /// </summary>
    private Camera m_gameCamera;
    private Camera m_uiCamera;
    /// <summary>
    /// Instance of the CurvesManager prefab. OnCreate reads it only for the
    /// FlyEffectAnimationParameter and TweenAttchmentParameter components beneath it.
    /// </summary>
    private GameObject m_curveManager;

    /// <summary>
    /// Every live effect. Update walks it by index on each call, and entries leave it only through
    /// RemoveData.
    /// </summary>
    private List<FlyEffectData> m_effectList = new List<FlyEffectData>();
    /// <summary>
    /// Keyed by the lowercased curveName. GetFlyEffectParameters lowercases its query and falls
    /// back to the "default" entry.
    /// </summary>
    private Dictionary<string, FlyEffectAnimationParameter> m_animCurveMaps = new Dictionary<string, FlyEffectAnimationParameter>();
    /// <summary>
    /// Keyed by the lowercased attachName. GetTweenerAttachmentParameter lowercases its query and
    /// throws when no entry exists.
    /// </summary>
    private Dictionary<string, TweenAttchmentParameter> m_attchmentAnimMaps = new Dictionary<string, TweenAttchmentParameter>();
    /// <summary>
    /// Particles that have started, grouped by effect name. They come from AddPartileWithScale with
    /// no delay, or from m_delayStartParticles once their time passes. Their startTime is 0, which
    /// is the mark FixedUpdate looks for before pooling a stopped one.
    /// </summary>
    private Dictionary<string, List<DelayParticle>> m_particleMap = new Dictionary<string, List<DelayParticle>>();
    /// <summary>
    /// Particles still waiting for their absolute game-time startTime. Update starts them and moves
    /// them into m_particleMap.
    /// </summary>
    private List<DelayParticle> m_delayStartParticles = new List<DelayParticle>();
    /// <summary>
    /// Entries found finished during one Update and removed at the start of the next. This way the
    /// per-entry loop never shrinks m_effectList while it is walking it by index.
    /// </summary>
    private List<FlyEffectData> dataToRemoveList = new List<FlyEffectData>();

    /// <summary>
    /// Gets the singleton.
    /// </summary>
    /// <value>The singleton.</value>
    public static FlyEffectManager Singleton { get; private set; } 

    /// <summary>
    /// Indicates whether flying effects must finish before the stage finish is checked.
    /// </summary>
    public bool NeedWaitFlyingToCheckStageFinish;

    /// <summary>
    /// The first instance stores itself in Singleton before OnCreate runs. A second construction
    /// throws, so callers go through CheckInit.
    /// </summary>
    public FlyEffectManager ()
	{
		// The Singleton check guards against a second instance creating duplicate panels and
		// duplicate entries in the parameter maps.
		if (Singleton == null) {
			Singleton  = this;
			OnCreate ();
		} else {
            throw new Exception();
		}
	}

    /// <summary>
    /// Also counts entries already queued in dataToRemoveList, because they stay in m_effectList
    /// until the start of the next Update.
    /// </summary>
    public int GetFlyingEffectCount()
    {
        return m_effectList.Count;
    }

    /// <summary>
    /// Builds the manager and an EffectAnimationManager only when no FlyEffectManager exists. The
    /// new instance stays reachable because its constructor stores it in Singleton.
    /// </summary>
    public static void CheckInit()
    {
        if(Singleton == null)
        {
            new FlyEffectManager();
            new EffectAnimationManager();
        }
    }



    /// <summary>
    /// Root built from the OverLayWindow prefab under a UI anchor. It holds the UI-side fly
    /// template and is the parent for reverse-attractor particles.
    /// </summary>
    public GameObject overlayWindow;

    /// <summary>
    /// Root built from the FlyPanel prefab under a game anchor. It holds the game-side fly
    /// template.
    /// </summary>
    public GameObject flyPanel;

    public void ReleasePartilePool()
    {
    }

    /// <summary>
    /// Returns the particle's game object to the shared pool.
    /// </summary>
    public void AddParticleToFreeList(string name,ParticleSystem par)
    {
        GameObjectPool.Instance.FreeToPool(par.gameObject);
    }

    /// <summary>
    /// Preloads count copies of Effects/name under trans at the NoRelease cache level, so later
    /// GetAPartile calls can reuse them. In low-memory mode nothing is preloaded.
    /// </summary>
    public void AddParticleToFreeList(string name, Transform trans, int count, bool resetScale = false)
    {
        if (GlobalVars.LowMemMode)
        {
            return;
        }
        GameObjectPool.Instance.PreLoadResource("Effects/" + name, trans, count, GameObjectPool.CacheLevel.NoRelease);
    }

    /// <summary>
    /// Gets the name of a partile.
    /// </summary>
    /// <returns>The a partile.</returns>
    /// <param name="name">Name.</param>
    /// <param name="trans">Trans.</param>
    public ParticleSystem GetAPartile(string name, Transform trans)
    {
        GameObject itemparticleObj = null;
        ParticleSystem par1 = null;
        bool needInit = false;
        // Checking the cache before instantiating tells whether this is the resource's first load.
        // Only then are start size and start speed rescaled.
        if (!GameObjectPool.Instance.IsCacheResource("Effects/" + name))
        {
            needInit = true;
        }
        // Every particle comes from the Effects folder at the NoRelease level. It is reparented to
        // trans, which may be null; GetFreeFlyEffect reparents particles again afterwards.
        itemparticleObj = GameObjectPool.Instance.InstantiateResource("Effects/" + name, GameObjectPool.CacheLevel.NoRelease);

        itemparticleObj.transform.parent = trans;
        par1 = itemparticleObj.GetComponent<ParticleSystem>();

        // All particle systems beneath the object are collected, not just the root one. Every
        // layer of a composite effect gets the same scaling.
        ParticleSystem [] pars = itemparticleObj.GetComponentsInChildren<ParticleSystem>();

        // Each system is stopped and its start size and speed are multiplied by Factor3D. For
        // example, a start size of 10 with Factor3D 0.5 becomes 5. This happens only when the pool
        // did not already hold the resource.
        if (needInit)
        {
            foreach (ParticleSystem par in pars)
            {
                par.Stop();
                par.startSize = par.startSize * BaseApplication.BaseSingleton.Factor3D;
                par.startSpeed = par.startSpeed * BaseApplication.BaseSingleton.Factor3D;

            }
        }
        // The object is returned inactive, and callers activate and play it. par1 is null when the
        // root has no ParticleSystem, which AddPartileWithScale checks.
        itemparticleObj.SetActive(false);
        return par1;
    }

    /// <summary>
    /// Adds the partile.
    /// </summary>
    /// <returns>The partile.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="trans">Trans.</param>
    public ParticleSystem AddPartile(string name, string audio, int x, int y, Transform trans, float delay = 0f,int layer = 1)
    {
        // The default scale is 580 times Factor3D on x and y and 1 on z. For example, Factor3D
        // 0.01 gives (5.8, 5.8, 1).
        Vector3 scale = new Vector3(580 * BaseApplication.BaseSingleton.Factor3D, 580 * BaseApplication.BaseSingleton.Factor3D, 1);
        return AddPartileWithScale(name, audio, x, y, trans, delay, layer, scale);
    }

    public ParticleSystem AddPartileWithScale(string name, string audio, int x, int y, Transform trans, float delay, int layer, Vector3 scale)
    {

        // An empty or null name returns null before the pool is touched.
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        ParticleSystem par1 = GetAPartile(name,trans);

        if (par1 == null)
        {
            return null;
        }

        // Emission is switched back on because the Attractor branch of Update turns it off. A
        // pooled instance may come back that way.
        var em = par1.emission;
        em.enabled = true;
        par1.gameObject.SetActive(true);

        // The y value is negated, and depth is -200, or -150 for layer 0. For example, x 100, y
        // 50, layer 1 gives (100, -50, -200).
        float z = -200;

        if(layer == 0 )
        {
            z = -150;
        }

        par1.transform.localPosition = new Vector3(x, -y, z);
        par1.transform.localScale = scale;

        List<DelayParticle> list;

        // The per-name list is created even for delayed particles. Update later moves them in with
        // m_particleMap[data.name], which needs the key to exist.
        if (!m_particleMap.TryGetValue(name, out list))
        {
            list = new List<DelayParticle>();
            m_particleMap.Add(name,list);
        }

        DelayParticle data = new DelayParticle();
        data.name = name;
        data.par = par1;

        // An immediate start plays now, with its audio, and records startTime 0. That marks it as
        // started, so FixedUpdate may pool it once it stops.
        if (delay == 0f)
        {
            par1.gameObject.SetActive(true);
            par1.Play();
            if (!string.IsNullOrEmpty(audio))
            {
                AudioController.Play(audio);
            }
            data.startTime = 0f;
            list.Add(data);
        }
        else
        {
            // A delayed particle stays inactive. Its startTime becomes an absolute game time, and
            // its audio is stored so it plays when Update starts it.
            par1.gameObject.SetActive(false);
            data.startTime = Timer.GetGameTimeSinceStartUp() + delay;
            data.audio = audio;
            m_delayStartParticles.Add(data);
        }


        return par1;
    }

    /// <summary>
    /// System time of the last particle sweep. It starts at 0, so the first FixedUpdate after three
    /// seconds of runtime sweeps.
    /// </summary>
    private float lastRemoveTime = 0;
    public void FixedUpdate()
    {
        // The sweep runs at most once per three seconds of system time, and every other call
        // returns at once.
        if(Timer.GetSysTimeSinceStartUp() - lastRemoveTime > 3f)
        {
            lastRemoveTime = Timer.GetSysTimeSinceStartUp();
        }else
        {
            return;
        }

        // Only the lists inside the dictionary change, so enumerating the dictionary stays valid.
        // Each list is walked backwards so that RemoveAt does not skip the next entry.
        Dictionary<string, List<DelayParticle>>.Enumerator dic = m_particleMap.GetEnumerator();
        while (dic.MoveNext())
        {
            List<DelayParticle> pars = dic.Current.Value;
            for (int i = pars.Count - 1; i >= 0; i--)
            {
                DelayParticle par = pars[i];

                // Only started particles that report stopped are reclaimed. Delayed ones are not
                // in this map until Update moves them in.
                if (par.startTime == 0 && par.par.isStopped)
                {
                    GameObjectPool.Instance.FreeToPool(par.par.gameObject);
                    par.par.Stop();
                    par.par.gameObject.SetActive(false);
                    pars.RemoveAt(i);
                }
            }
        }

    }

    public void Update()
    {
        // Deferred removals from the previous call go first. RemoveData deletes from m_effectList
        // and fires callbacks, and that must not happen inside the index loop below.
        if (dataToRemoveList.Count > 0)
        {
            for (int i = 0; i < dataToRemoveList.Count; i++)
            {
                RemoveData(dataToRemoveList[i]);
            }
            dataToRemoveList.Clear();
        }

        if (m_effectList.Count > 0)
        {
            for (int i = 0; i < m_effectList.Count; i++)
            {

                FlyEffectData data = m_effectList[i];

                // For attractor entries, effectWaitTime is an absolute game-time deadline. A
                // positive value means a particle has arrived and is lingering. It is skipped
                // until the deadline, then queued for removal with the deadline cleared.
                if (data.effectCase == EffectCase.Attractor)
                {
                    if(data.effectWaitTime > 0 && Timer.GetGameTimeSinceStartUp()>data.effectWaitTime)
                    {
                        data.effectWaitTime = 0;
                        dataToRemoveList.Add(data);
                        continue;
                    }else if(data.effectWaitTime > 0)
                    {
                        continue;
                    }

                    Vector2 vec = new Vector2(data.trans.localPosition.x, data.trans.localPosition.y);
                    // While realtime is within startAttractWaitTime of attractor.startTime, speed
                    // is pulled down by gravity times the fraction of the wait still left. For
                    // example, gravity 100, a 0.3 s wait and 0.15 s left give a fraction of 0.5,
                    // so y speed drops by 100 × 0.5 × 3 = 150 per second.
                    if (Time.realtimeSinceStartup <= data.attractor.startTime + data.attractor.startAttractWaitTime)
                    {
                        data.curSpeed = data.curSpeed - Vector2.up * data.attractor.gravity * ((data.attractor.startTime + data.attractor.startAttractWaitTime - Time.realtimeSinceStartup) / data.attractor.startAttractWaitTime) * Time.deltaTime * 3;

                    }
                    else
                    {
                        // After the wait, speed is damped by 2 × deltaTime per frame. It is then
                        // pushed toward the attractor with weight para.
                        data.curSpeed *= 1 - Time.deltaTime * 2;

                        // para is 1.5 at 1500 or more units away; closer, it is (1500 − distance)
                        // / 300. For example, 300 units gives 4, and acc 400 then adds 400 × 4 × 2
                        // = 3200 units/s² toward the target.
                        float para = 1.5f;
                        if ((data.attractor.attractor - vec).magnitude < 1500 )
                        {
                            para = (1500 - (data.attractor.attractor - vec).magnitude) / 300;
                        }

                        data.curSpeed += (data.attractor.attractor - vec).normalized * para * data.attractor.attractorAcc * Time.deltaTime * 2;
                    }
                    // Speed is capped at 600 before it moves the object. Position advances by
                    // speed × deltaTime × 2, so the object covers at most 1200 units per second of
                    // scaled time.
                    if (data.curSpeed.magnitude > 600)
                    {
                        data.curSpeed = data.curSpeed.normalized * 600;
                    }

                    data.trans.localPosition = new Vector3(data.trans.localPosition.x + data.curSpeed.x * Time.deltaTime * 2,
                        data.trans.localPosition.y + data.curSpeed.y * Time.deltaTime * 2,
                        data.trans.localPosition.z);

                    vec = new Vector2(data.trans.localPosition.x, data.trans.localPosition.y);

                    // Arrival means passing above the attractor's y, not reaching the point.
                    // Sprites are queued, and RemoveData then fires their callback. Particles stop
                    // emitting, hide and get a 0.8 s game-time deadline before removal.
                    if (vec.y > data.attractor.attractor.y)
                    {
                        if (data.effectSprite == EffectSprite.Particle)
                        {
                            if(data.effectWaitTime == 0)
                            {
                                data.effectWaitTime = (Timer.GetGameTimeSinceStartUp() + 0.8f);
                                var emParticle = data.particle.GetComponent<ParticleSystem>().emission;
                                emParticle.enabled = false;
                                data.particle.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            dataToRemoveList.Add(data);
                        }
                    }
                }
                else if (data.effectCase == EffectCase.AttractorReverse)
                {

                    // Mirrors the Attractor branch: the same wait handling, gravity phase,
                    // damping, pull and 600 cap. Only the arrival test below is flipped.
                    if (data.effectWaitTime > 0 && Timer.GetGameTimeSinceStartUp() > data.effectWaitTime)
                    {
                        data.effectWaitTime = 0;
                        dataToRemoveList.Add(data);
                        continue;
                    }else if(data.effectWaitTime > 0)
                    {
                        continue;
                    }

                    Vector2 vec = new Vector2(data.trans.localPosition.x, data.trans.localPosition.y);    
                    if (Time.realtimeSinceStartup <= data.attractor.startTime + data.attractor.startAttractWaitTime)
                    {
                        data.curSpeed = data.curSpeed - Vector2.up * data.attractor.gravity * ((data.attractor.startTime + data.attractor.startAttractWaitTime - Time.realtimeSinceStartup) / data.attractor.startAttractWaitTime) * Time.deltaTime * 3;

                    }
                    else
                    {
                        data.curSpeed *= 1 - Time.deltaTime * 2;

                        float para = 1.5f;
                        if ((data.attractor.attractor - vec).magnitude < 1500)
                        {
                            para = (1500 - (data.attractor.attractor - vec).magnitude) / 300;
                        }

                        data.curSpeed += (data.attractor.attractor - vec).normalized * para * data.attractor.attractorAcc * Time.deltaTime * 2;
                    }
                    if (data.curSpeed.magnitude > 600)
                    {
                        data.curSpeed = data.curSpeed.normalized * 600;
                    }

                    data.trans.localPosition = new Vector3(data.trans.localPosition.x + data.curSpeed.x * Time.deltaTime * 2,
                        data.trans.localPosition.y + data.curSpeed.y * Time.deltaTime * 2,
                        data.trans.localPosition.z);

                    vec = new Vector2(data.trans.localPosition.x, data.trans.localPosition.y);

                    // Reverse arrival is the object dropping below the attractor's y. Sprites are
                    // queued, and particles get the same 0.8 s linger.
                    if (vec.y < data.attractor.attractor.y)
                    {
                        if (data.effectSprite == EffectSprite.Particle)
                        {
                            if(data.effectWaitTime == 0)
                            {
                                data.effectWaitTime = (Timer.GetGameTimeSinceStartUp() + 0.8f);
                                var emParticle = data.particle.GetComponent<ParticleSystem>().emission;
                                emParticle.enabled = false;
                                data.particle.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            dataToRemoveList.Add(data);
                        }
                    }
                }
                else if (data.effectCase == EffectCase.Straight)
                {
                    // The clock matches the one each Add method used for startTime. UI-on-UI kinds
                    // use system time and the rest use game time, so a paused game timer still
                    // lets UI effects run.
                    float timeStart = 0;
                    if(data.effectSprite == EffectSprite.UIBoardSpriteOnUI || data.effectSprite == EffectSprite.UISingleSpriteOnUI)
                    {
                        timeStart = Timer.GetSysTimeSinceStartUp();
                    }else
                    {
                        timeStart = Timer.GetGameTimeSinceStartUp();
                    }


                    // Nothing happens before startTime. AddFlyPartile with a delay sets a future
                    // startTime and leaves the particle inactive, so it is activated and played on
                    // the first frame past it.
                    if (timeStart > data.startTime)
                    {

                        if (data.particle != null && !data.particle.gameObject.activeSelf)
                        {
                            data.particle.gameObject.SetActive(true);
                            data.particle.Play();
                        }
                        // Removal comes only after lifeTime plus effectWaitTime. The particle
                        // methods set effectWaitTime to 0.3 s so emitted particles can finish.
                        if (timeStart > data.startTime + data.lifeTime + data.effectWaitTime)
                        {
                            dataToRemoveList.Add(data);
                        }
                        else
                        {

                            // Vector3.Lerp clamps t to 0..1, so when lifeTime exceeds duration the
                            // object holds at the end point. For example, AddFloatEffect at 0.25 s
                            // of 0.5 sits 50 units up with sprite alpha 0.5.
                            data.trans.localPosition = Vector3.Lerp(data.start, data.end, (timeStart - data.startTime) / data.duration);


                            if (data.sprite != null )
                            {
                                data.sprite.alpha = 1 - ((timeStart - data.startTime) / (data.duration));
                            }

                        }
                    }
                }
                else if(data.effectCase == EffectCase.TweenerFly)
                {
                    // The TweenerFly stages form an else-if chain, so at most one runs per frame,
                    // in this order: removal, reveal after display delay, audio, then callback and
                    // finish. Each stage clears its own trigger, so later stages run on later
                    // frames.
                    float timeStart = 0;
                    if(data.effectSprite == EffectSprite.UIBoardSpriteOnUI || data.effectSprite == EffectSprite.UISingleSpriteOnUI)
                    {
                        timeStart = Timer.GetSysTimeSinceStartUp();
                    }else
                    {
                        timeStart = Timer.GetGameTimeSinceStartUp();
                    }

                    if (timeStart > data.startTime)
                    {
                        if (timeStart > data.startTime + data.lifeTime + data.effectWaitTime)
                        {
                            dataToRemoveList.Add(data);
                        }else if(data.displayDelyTime > 0 && timeStart > data.startTime + data.displayDelyTime)
                        {
                            // The display delay is over. The root that AddFlyEffect left inactive
                            // is shown, and displayDelyTime becomes 0 so the chain can reach the
                            // later stages.
                            data.displayDelyTime = 0;
                            data.trans.gameObject.SetActive(true);
                        }else if (data.audioTime>0 && timeStart > data.startTime + data.audioTime)
                        {
                            if (!string.IsNullOrEmpty(data.audioName))
                            {
                                // The audio plays once. Its name is cleared and audioTime is
                                // zeroed, so this stage is never taken again.
                                AudioController.Play(data.audioName);
                                data.audioName = null;
                            }

                            data.audioTime = 0;
                        }else if (data.callbackTime > 0 && timeStart > data.startTime + data.callbackTime)
                        {
                            // The callback runs once at callbackTime, and the shadow is hidden
                            // with it. Because action is set to null, RemoveData will not call it
                            // again.
                            if (data.action != null)
                            {
                                Action act = data.action;
                                act();
                                data.action = null;
                                data.shadow.gameObject.SetActive(false);

                            }

                            // Trailing emission stops here only when finish-stage tweens exist, so
                            // the trail fades while those tweens play.
                            if (data.trailing != null && data.playingTrailing && data.finishedTweenerLifeTime > 0)
                            {
                                List<ParticleSystem> pars = new List<ParticleSystem>();
                                UIToolkits.FindComponents<ParticleSystem>(data.trailing, pars);
                                foreach (ParticleSystem par in pars)
                                {
                                    var em = par.emission;
                                    em.enabled = false;
                                }
                                data.playingTrailing = false;
                            }


                            // Either branch yields the value of lifeTime.
                            float useLifetime = (data.callbackTime == data.lifeTime ? data.callbackTime :  data.lifeTime);

                            // After lifeTime plus finishedTweenerLifeTime, every sprite under the
                            // root is hidden, and emission stops if there is wait time.
                            // callbackTime 0 ends this stage. Example: duration 0.5 with finish
                            // max delay 0.1 and max duration 0.3 gives lifeTime 0.9. Sprites hide
                            // after 1.2 s; with a 1 s trailing wait the entry is removed after 1.9
                            // s.
                            if (timeStart> data.startTime + useLifetime + data.finishedTweenerLifeTime)
                            {
                                List<UISprite> imgs = new List<UISprite>();
                                UIToolkits.FindComponents<UISprite>(data.trans, imgs);
                                foreach (UISprite img in imgs)
                                {
                                    img.enabled = false;
                                }
                                if (data.effectWaitTime > 0)
                                {
                                    List<ParticleSystem> pars = new List<ParticleSystem>();
                                    UIToolkits.FindComponents<ParticleSystem>(data.trans, pars);
                                    foreach (ParticleSystem par in pars)
                                    {
                                        var em = par.emission;
                                        em.enabled = false;
                                    }
                                }

                                data.callbackTime = 0;
                                data.finishedTweenerLifeTime = 0;
                            }
                        }
                    }
                }else if(data.effectCase == EffectCase.TweenerAttach)
                {
                    // The same stage chain is used for attachment animations. AddTweenerAnim
                    // always records UISingleSpriteOnUI, so these entries run on system time.
                    float timeStart = 0;

                    if(data.effectSprite == EffectSprite.UIBoardSpriteOnUI || data.effectSprite == EffectSprite.UISingleSpriteOnUI)
                    {
                        timeStart = Timer.GetSysTimeSinceStartUp();
                    }else
                    {
                        timeStart = Timer.GetGameTimeSinceStartUp();
                    }

                    if (timeStart > data.startTime)
                    {
                        if (timeStart > data.startTime + data.lifeTime + data.effectWaitTime)
                        {
                            dataToRemoveList.Add(data);
                        }
                        else if(data.displayDelyTime > 0 && timeStart > data.startTime + data.displayDelyTime)
                        {
                            // The delayed clone becomes visible. With hideSelf, the original it
                            // replaces is hidden at the same moment.
                            data.displayDelyTime = 0;
                            data.trans.gameObject.SetActive(true);
                            if(data.tweenAttachTrans!= null && data.hideSelf && data.tweenAttachTrans.gameObject.activeSelf)
                            {
                                data.tweenAttachTrans.gameObject.SetActive(false);
                            }
                        }
                        else if (data.audioTime > 0 && timeStart > data.startTime + data.audioTime)
                        {
                            if (!string.IsNullOrEmpty(data.audioName))
                            {
                                AudioController.Play(data.audioName);
                                data.audioName = null;
                            }
                            data.audioTime = 0;
                        }
                        else if (data.tweenParticleTime > 0 && data.tweenParticle != null && timeStart > data.startTime + data.tweenParticleTime && !data.tweenParticle.gameObject.activeSelf)
                        {
                            // The attachment particle is activated once tweenParticleTime passes.
                            // The activeSelf test keeps this branch from firing again.
                            data.tweenParticle.gameObject.SetActive(true);
                            Debug.Log("tweenParticle:" + timeStart + " tween:" + (data.startTime + data.tweenParticleTime));
                        }
                        else if (data.callbackTime > 0 && data.action != null && timeStart > data.startTime + data.callbackTime)
                        {
                            // Setting callbackTime to -1 makes the callback run once. With wait
                            // time, emission stops so particles fade out before removal at
                            // lifeTime plus effectWaitTime.
                            data.callbackTime = -1;
                            Action act = data.action;
                            act();
                            data.action = null;
                            if (data.effectWaitTime > 0)
                            {
                                List<ParticleSystem> pars = new List<ParticleSystem>();
                                UIToolkits.FindComponents<ParticleSystem>(data.trans, pars);
                                foreach (ParticleSystem par in pars)
                                {
                                    var em = par.emission;
                                    em.enabled = false;
                                }
                            }
                        }else if(data.callbackTime == 0 && data.effectWaitTime>0 && timeStart > data.startTime + data.lifeTime)
                        {
                            // When callbackTime is 0 but wait time exists, the callback and the
                            // emission stop happen once lifeTime passes instead.
                            data.callbackTime = -1;
                            if (data.action != null)
                            {
                                Action act = data.action;
                                act();
                                data.action = null;
                            }
                            List<ParticleSystem> pars = new List<ParticleSystem>();
                            UIToolkits.FindComponents<ParticleSystem>(data.trans, pars);
                            foreach (ParticleSystem par in pars)
                            {
                                var em = par.emission;
                                em.enabled = false;
                            }
                        }
                        else if (data.displayDelyTime == 0 && timeStart < data.startTime + data.lifeTime)
                        {
                            // While the clone is shown and still alive, the original is kept
                            // hidden even if other code reactivates it.
                            if (data.tweenAttachTrans != null && data.hideSelf && data.tweenAttachTrans.gameObject.activeSelf)
                            {
                                data.tweenAttachTrans.gameObject.SetActive(false);
                            }
                        }

                    }

                }
            }
        }

        if (m_delayStartParticles.Count > 0)
        {
            // The list is walked backwards because started entries are removed from it. Each one
            // moves into m_particleMap with startTime 0, so FixedUpdate can pool it once it stops.
            for (int i = m_delayStartParticles.Count - 1; i >= 0; i--)
            {
                DelayParticle data = m_delayStartParticles[i];

                if (Timer.GetGameTimeSinceStartUp() > data.startTime)
                {
                    data.par.gameObject.SetActive(true);
                    data.par.Play();
                    data.startTime = 0;
                    if (!string.IsNullOrEmpty(data.audio))
                    {
                        AudioController.Play(data.audio);
                    }
                    m_delayStartParticles.RemoveAt(i);
                    m_particleMap[data.name].Add(data);
                }
            }
        }
    }

    private void RemoveData(FlyEffectData data)
    {
        // startTime 0 puts the entry in the same state as a particle that has already started.
        data.startTime = 0;

        bool destory = false;

        // Each tweener loses its onFinished handlers, is disabled and gets neutral ends: scale
        // one, alpha 1, position and rotation zero. A pooled object handed out again by
        // GetFreeFlyEffect then carries nothing, such as AddFlyEffect's finish-stage handler.
        if (data.scaleTweener != null)
        {
            data.scaleTweener.onFinished.Clear();
            data.scaleTweener.enabled = false;
            data.scaleTweener.from = Vector3.one;
            data.scaleTweener.to = Vector3.one;
        }

        if (data.posTweener != null)
        {
            data.posTweener.onFinished.Clear();
            data.posTweener.enabled = false;
            data.posTweener.from = Vector3.zero;
            data.posTweener.to = Vector3.zero;
        }

        if (data.alphaTweener != null)
        {
            data.alphaTweener.onFinished.Clear();
            data.alphaTweener.enabled = false;
            data.alphaTweener.from = 1;
            data.alphaTweener.to = 1;
        }

        if (data.rotationTweener != null)
        {
            data.rotationTweener.onFinished.Clear();
            data.rotationTweener.enabled = false;
            data.rotationTweener.from = Vector3.zero;
            data.rotationTweener.to = Vector3.zero;
        }

        if (data.curvePosTweener != null)
        {
            data.curvePosTweener.onFinished.Clear();
            data.curvePosTweener.enabled = false;
            data.curvePosTweener.from = Vector3.zero;
            data.curvePosTweener.to = Vector3.zero;
        }

        if (data.shadowScaleTweener != null)
        {
            data.shadowScaleTweener.onFinished.Clear();
            data.shadowScaleTweener.enabled = false;
            data.shadowScaleTweener.from = Vector3.one;
            data.shadowScaleTweener.to = Vector3.one;
        }

        // For particle entries the particle is the entry's transform, so it is stopped, hidden and
        // pooled here. Other entries flag their root for pooling or destruction at the end.
        if (data.particle != null)
        {
            data.particle.Stop();
            data.particle.gameObject.SetActive(false);
            GameObjectPool.Instance.FreeToPool(data.particle.gameObject);
            data.particle = null;

        }
        else if (data.trans != null)
        {
            destory = true;
        }
        // Every matching entry is taken out of m_effectList.
        for (int i=0;i < m_effectList.Count; i++)
        {
            if (m_effectList[i] == data)
            {
                m_effectList.RemoveAt(i);
            }
        }

        // The original that hideSelf hid is shown again, and the reference is dropped.
        if (data.tweenAttachTrans != null )
        {
            if (!data.tweenAttachTrans.gameObject.activeSelf)
            {
                data.tweenAttachTrans.gameObject.SetActive(true);
            }  
            data.tweenAttachTrans = null;
        }

        // The action is cleared before it is invoked, so it cannot run twice for this entry.
        // Attractor and straight effects fire their callbacks only here, and so do tweener entries
        // whose callback stage never ran.
        if (data.action != null)
        {
            Action act = data.action;
            data.action = null;
            act();
        }

        // Trailing and arrival objects sit under the sprite, and the attachment particle under the
        // root or sprite. All are returned to the pool before the root itself is pooled or
        // destroyed.
        if (data.trailing != null)
        {
            GameObjectPool.Instance.FreeToPool(data.trailing);
        }

        if (data.arrivedEffect != null)
        {
            GameObjectPool.Instance.FreeToPool(data.arrivedEffect);
        }

        data.effectWaitTime = 0;

        if (data.tweenParticle != null)
        {
            GameObjectPool.Instance.FreeToPool(data.tweenParticle.gameObject);
            data.tweenParticle = null;
        }

        // A root that the pool knows goes back to it; any other root is destroyed.
        if (destory)
        {
            if (GameObjectPool.Instance.IsCacheObject(data.trans.gameObject))
            {
                GameObjectPool.Instance.FreeToPool(data.trans.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(data.trans.gameObject);
            }
        }
    }

    public void OnCreate()
    {
        // Both roots come from Resources and are attached to the second entry of the UI and game
        // anchor arrays. They are reset to zero position and unit scale.
        overlayWindow = UnityEngine.Object.Instantiate(Resources.Load("StartObjects/OverLayWindow")) as GameObject;
        overlayWindow.transform.parent = UIWindowManager.Singleton.UIAnchorObject[1].transform;
        overlayWindow.name = "OverLayWindow";
        overlayWindow.transform.localPosition = Vector3.zero;
        overlayWindow.transform.localScale = Vector3.one;
        flyPanel = UnityEngine.Object.Instantiate(Resources.Load("StartObjects/FlyPanel")) as GameObject;
        flyPanel.transform.parent = UIWindowManager.Singleton.GameAnchorObject[1].transform;
        flyPanel.name = "FlyPanel";
        flyPanel.transform.localPosition = Vector3.zero;
        flyPanel.transform.localScale = Vector3.one;

        m_curveManager = UnityEngine.Object.Instantiate(Resources.Load("StartObjects/CurvesManager")) as GameObject;



        // Each FlyObj child is a template: it is deactivated so that only the pooled clones made
        // by GetFreeFlyEffect appear.
        m_flyImgOnGameCamera = UIToolkits.FindComponent<Transform>(flyPanel.transform, "FlyObj").gameObject;
        m_flyImgOnGameCamera.SetActive(false);

        m_flyImgOnUICamera = UIToolkits.FindComponent<Transform>(overlayWindow.transform, "FlyObj").gameObject;       
        m_flyImgOnUICamera.gameObject.SetActive(false);

        // Cameras are found by name under NGUIRootGameArea and NGUIRootUI, so both roots must
        // exist in the scene before the first construction.
        m_gameCamera = UIToolkits.FindComponent<Camera>(GameObject.Find("NGUIRootGameArea").transform, "Camera");
        m_uiCamera = UIToolkits.FindComponent<Camera>(GameObject.Find("NGUIRootUI").transform, "CameraUI");


        // Curve parameters are keyed by lowercased curveName. On a duplicate name the first is
        // kept and an error is logged, and an empty name also logs an error. Lookups lowercase
        // too, so names match regardless of case.
        List<FlyEffectAnimationParameter> parameters = new List<FlyEffectAnimationParameter>();
        UIToolkits.FindComponents<FlyEffectAnimationParameter>(m_curveManager.transform, parameters);
        foreach (FlyEffectAnimationParameter para in parameters)
        {
            if (string.IsNullOrEmpty(para.curveName))
            {
                Debug.LogError("物件 CurvesManager/AnimationCurves 中有动画的CurveName未设定!");
            }
            if (!m_animCurveMaps.ContainsKey(para.curveName.ToLower()))
            {
                m_animCurveMaps.Add(para.curveName.ToLower(), para);
            }
            else
            {
                Debug.LogError("物件 CurvesManager/AnimationCurves 中有重复的动画配置! " + para.curveName);
            }
        }

        // Attachment parameters follow the same rules, keyed by lowercased attachName.
        List<TweenAttchmentParameter> parameters1 = new List<TweenAttchmentParameter>();
        UIToolkits.FindComponents<TweenAttchmentParameter>(m_curveManager.transform, parameters1);
        foreach (TweenAttchmentParameter para in parameters1)
        {
            if (string.IsNullOrEmpty(para.attachName))
            {
                Debug.LogError("物件 CurvesManager/AttachmentCurves 中有动画的attachName未设定!");
            }
            if (!m_attchmentAnimMaps.ContainsKey(para.attachName.ToLower()))
            {
                m_attchmentAnimMaps.Add(para.attachName.ToLower(), para);
            }else
            {
                Debug.LogError("物件 CurvesManager/AttachmentCurves 中有重复的动画配置! " + para.attachName);
            }
        }
    }

    /// <summary>
    /// Adds the free fly sprite.
    /// </summary>
    /// <param name="num">Number.</param>
    /// <param name="parent">Parent.</param>
    public void AddFreeFlySprite(int num, Transform parent)
    {
        // Clones the game-side template num times under the fly panel. It wires the root position
        // tweener and the sprite's curve, scale, alpha and rotation tweeners into a FlyEffectData
        // marked GameElemSprite.
        for (int i = 0; i < num; i++)
        {
            FlyEffectData data = new FlyEffectData();
            GameObject img = UnityEngine.Object.Instantiate(m_flyImgOnGameCamera);
            img.transform.parent = m_flyImgOnGameCamera.transform.parent;
            img.transform.localScale = Vector3.one;
            img.transform.localPosition = Vector3.zero;
            data.trans = img.transform;
            data.sprite = UI_Extensions.FindChild<UISprite>(img.transform,"UISingle");
            data.posTweener = img.GetComponent<TweenPosition>();
            data.curvePosTweener = data.sprite.GetComponent<TweenPosition>();
            data.scaleTweener = data.sprite.GetComponent<TweenScale>();
            data.alphaTweener = data.sprite.GetComponent<TweenAlpha>();
            data.rotationTweener = data.sprite.GetComponent<TweenRotation>();
            data.effectSprite = EffectSprite.GameElemSprite;
        }
    }

    /// <summary>
    /// Gets the free fly effect.
    /// </summary>
    private FlyEffectData GetFreeFlyEffect(EffectSprite flyCase,string name,Transform parent)
    {
        // A fresh FlyEffectData is made on each call; only the game object is pooled.
        FlyEffectData data = new FlyEffectData();
        if (flyCase != EffectSprite.Particle)
        {
            GameObject img;
            // GameElemSprite, GameElemSprite1 and UISIngleSprite clone the game-side template
            // under the fly panel. Every other non-particle kind clones the UI-side template under
            // the overlay window.
            if (flyCase == EffectSprite.GameElemSprite || flyCase == EffectSprite.GameElemSprite1)
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnGameCamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnGameCamera.transform.parent;
            }
            else if (flyCase == EffectSprite.UISIngleSprite)
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnGameCamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnGameCamera.transform.parent;

            }
            else if (flyCase == EffectSprite.UISingleSpriteOnUI)
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnUICamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnUICamera.transform.parent;

            }
            else if (flyCase == EffectSprite.UIBoardSpriteOnUI)
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnUICamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnUICamera.transform.parent;
            }
            else if(flyCase == EffectSprite.UIRiddleSprite)
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnUICamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnUICamera.transform.parent;
            }
            else if (flyCase == EffectSprite.UIActivitySpriteOnUI)
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnUICamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnUICamera.transform.parent;
            }
            else
            {
                img = GameObjectPool.Instance.Instantiate(m_flyImgOnUICamera, GameObjectPool.CacheLevel.Cache5min);
                img.transform.parent = m_flyImgOnUICamera.transform.parent;
            }
            // The transform is reset, then every transform the search returns, root included, is
            // deactivated. Only the child chosen below, and the root, are turned back on.
            img.transform.localScale = Vector3.one;
            img.transform.localPosition = Vector3.zero;
            img.transform.localEulerAngles = Vector3.zero;

            Transform[] trans = img.GetComponentsInChildren<Transform>();
            foreach (Transform t in trans)
            {
                t.gameObject.SetActive(false);
            }

            // Sprite and shadow children are picked by name for each kind. UIRiddle and UIActivity
            // reuse the board shadow.
            if (flyCase == EffectSprite.GameElemSprite || flyCase == EffectSprite.UISIngleSprite || flyCase == EffectSprite.UISingleSpriteOnUI)
            {
                data.sprite = UI_Extensions.FindChild<UISprite>(img.transform, "UISingle");
                data.shadow = UI_Extensions.FindChild<UISprite>(img.transform, "UISingleShadow");
            }
            if(flyCase == EffectSprite.UIBoardSpriteOnUI)
            {
                data.sprite = UI_Extensions.FindChild<UISprite>(img.transform, "UIBoard");
                data.shadow = UI_Extensions.FindChild<UISprite>(img.transform, "UIBoardShadow");
            }
            if (flyCase == EffectSprite.GameElemSprite1)
            {
                data.sprite = UI_Extensions.FindChild<UISprite>(img.transform, "UIGameElement");
                data.shadow = UI_Extensions.FindChild<UISprite>(img.transform, "UIGameElementShadow");
            }
            if (flyCase == EffectSprite.UIRiddleSprite)
            {
                data.sprite = UI_Extensions.FindChild<UISprite>(img.transform, "UIRiddle");
                data.shadow = UI_Extensions.FindChild<UISprite>(img.transform, "UIBoardShadow");
            }
            if (flyCase == EffectSprite.UIActivitySpriteOnUI)
            {
                data.sprite = UI_Extensions.FindChild<UISprite>(img.transform, "UIActivity");
                data.shadow = UI_Extensions.FindChild<UISprite>(img.transform, "UIBoardShadow");
            }
            // The shadow starts hidden. AddFlyEffect shows it only when the curve configuration
            // names a shadow image.
            data.sprite.gameObject.SetActive(true);
            data.shadow.gameObject.SetActive(false);
            data.trans = img.transform;
            data.trans.gameObject.SetActive(true);
            // The position tweener sits on the root, while curve, scale, alpha and rotation sit on
            // the sprite. The curve offset and scale therefore stack on top of the root's straight
            // path.
            data.posTweener = img.GetComponent<TweenPosition>();
            data.curvePosTweener = data.sprite.GetComponent<TweenPosition>();
            data.scaleTweener = data.sprite.GetComponent<TweenScale>();
            data.alphaTweener = data.sprite.GetComponent<TweenAlpha>();
            data.rotationTweener = data.sprite.GetComponent<TweenRotation>();
            data.shadowScaleTweener = data.shadow.GetComponent<TweenScale>();

            // Styles go back to Once because AddFlyEffect copies looping styles from curve
            // settings onto these pooled tweeners.
            data.posTweener.style = UITweener.Style.Once;
            data.curvePosTweener.style = UITweener.Style.Once;
            data.scaleTweener.style = UITweener.Style.Once;
            data.alphaTweener.style = UITweener.Style.Once;
            data.rotationTweener.style = UITweener.Style.Once;

            data.sprite.spriteName = name;
            data.curvePosTweener.transform.localPosition = Vector3.zero;
            data.sprite.transform.localEulerAngles = Vector3.zero;
            data.sprite.transform.localPosition = Vector3.zero;
            data.sprite.transform.localScale = Vector3.one;
        }
        else if (flyCase == EffectSprite.Particle)
        {

            // A particle's own transform serves as the entry's transform. Its parent falls back to
            // the fly panel when none is given.
            data.particle = GetAPartile(name, parent);
            data.trans = data.particle.transform;
            data.partileName = name;
            data.trans.parent = parent != null ? parent : m_flyImgOnGameCamera.transform.parent;
            data.trans.localScale = Vector3.one;

        }
        data.effectSprite = flyCase;
        return data;
    }

    /// <summary>
    /// Adds the fly effect with attractor.
    /// </summary>
    /// <param name="attractor">Attractor.</param>
    /// <param name="name">Name.</param>
    /// <param name="startPos">Start position.</param>
    /// <param name="action">Action.</param>
    public void AddFlyEffectWithAttractor(FlyAttractor attractor, EffectSprite flyEffectCase, string name, Vector2 startPos, Action action, float scale = 1)
    {
        // The sprite is placed at startPos, pixel-perfect and scaled uniformly. Update's Attractor
        // branch then moves it until it passes above the attractor.
        FlyEffectData data = GetFreeFlyEffect(flyEffectCase, name, null);
        data.trans.gameObject.SetActive(true);
        data.sprite.gameObject.SetActive(true);
        data.sprite.enabled = true;
        data.sprite.MakePixelPerfect();
        data.trans.localPosition = new Vector3(startPos.x, startPos.y, 0);
        data.trans.localScale = new Vector3(scale, scale, 1);


        data.attractor = attractor;
        // curSpeed is seeded from startSpeed and changed every frame by Update. The FlyAttractor
        // itself is only read.
        data.curSpeed = attractor.startSpeed;
        data.action = action;
        data.effectCase = EffectCase.Attractor;
        m_effectList.Add(data);
        // Sprite attractor methods set this flag true; the particle variants below set it false.
        NeedWaitFlyingToCheckStageFinish = true;
    }
    public void AddFlyEffectWithAttractor(FlyAttractor attractor, string name, Vector2 startPos, Action action ,float scale = 1 )
    {
        // GameElemSprite variant, timed by game time.
        AddFlyEffectWithAttractor(attractor, EffectSprite.GameElemSprite, name, startPos, action,scale );
    }

    public void AddFlyEffectOnSingleUIWithAttractor(FlyAttractor attractor, string name, Vector2 startPos, Action action, float scale = 1)
    {
        // UISIngleSprite variant.
        AddFlyEffectWithAttractor(attractor, EffectSprite.UISIngleSprite, name, startPos, action, scale );
    }

    public void AddFlyPartileWithAttractor(FlyAttractor attractor, string name, Vector2 startPos, Action action, Transform parent)
    {
        // Particle variant under the given parent at unit scale, with emission re-enabled for
        // pooled instances.
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.Particle, name, parent);

        data.particle.gameObject.SetActive(true);
        var em = data.particle.emission;
        em.enabled = true;
        data.particle.transform.localScale = Vector3.one;
        data.particle.transform.localPosition = new Vector3(startPos.x, startPos.y, 0);

        data.attractor = attractor;
        data.curSpeed = attractor.startSpeed;
        data.action = action;
        data.effectCase = EffectCase.Attractor;
        m_effectList.Add(data);

        NeedWaitFlyingToCheckStageFinish = false;

    }
    public void AddFlyPartileWithAttractor(FlyAttractor attractor, string name, Vector2 startPos, Action action)
    {
        // This particle variant has no parent, so it lands under the fly panel. Its scale is 580
        // times Factor3D on x and y and 200 on z.
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.Particle,name,null);

        data.particle.gameObject.SetActive(true);
        var em = data.particle.emission;
        em.enabled = true;
        data.particle.transform.localScale =  new Vector3(580 * BaseApplication.BaseSingleton.Factor3D, 580 * BaseApplication.BaseSingleton.Factor3D, 200);
        data.particle.transform.localPosition = new Vector3(startPos.x, startPos.y, 0);

        data.attractor = attractor;
        data.curSpeed = attractor.startSpeed;
        data.action = action;
        data.effectCase = EffectCase.Attractor;
        m_effectList.Add(data);

        NeedWaitFlyingToCheckStageFinish = false;

    }

    public void AddFlyEffectWithAttractorOnUI(FlyAttractor attractor, string name, Vector2 startPos, Action action ,bool isPixelPerfect = false)
    {
        // Board sprite on the UI overlay. It is pixel-perfect only when asked, otherwise it keeps
        // the template's size.
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.UIBoardSpriteOnUI, name, null);

        data.sprite.gameObject.SetActive(true);
        if (isPixelPerfect)
        {
            data.sprite.MakePixelPerfect();
        }
        data.trans.localPosition = new Vector3(startPos.x, startPos.y, 0);

        data.attractor = attractor;
        data.curSpeed = attractor.startSpeed;
        data.action = action;
        data.effectCase = EffectCase.Attractor;

        m_effectList.Add(data);

        NeedWaitFlyingToCheckStageFinish = true;
    }

    public void AddFlyEffectWithAttractorOnUIReverse(FlyAttractor attractor, string name, Vector2 startPos, Action action, bool isPixelPerfect = false)
    {
        // Board sprite that flies until it drops below the attractor.
        AddFlyEffectWithAttractorReverse(attractor, EffectSprite.UIBoardSpriteOnUI, name, startPos, action, isPixelPerfect);
    }
    
    public void AddFlyEffectWithAttractorOnUISingleReverse(FlyAttractor attractor, string name, Vector2 startPos, Action action, bool isPixelPerfect = false)
    {
        // Single UI sprite variant of the reverse flight.
        AddFlyEffectWithAttractorReverse(attractor,EffectSprite.UISingleSpriteOnUI, name, startPos, action, isPixelPerfect);
    }

    public FlyEffectData AddFlyEffectWithAttractorReverse(FlyAttractor attractor, EffectSprite flyEffectCase, string name, Vector2 startPos, Action action, bool isPixelPerfect = false)
    {
        // Returns the entry so callers can adjust it after it is registered.
        FlyEffectData data = GetFreeFlyEffect(flyEffectCase, name, null);

        data.sprite.gameObject.SetActive(true);
        if (isPixelPerfect)
        {
            data.sprite.MakePixelPerfect();
        }
        data.trans.localPosition = new Vector3(startPos.x, startPos.y, 0);

        data.attractor = attractor;
        data.curSpeed = attractor.startSpeed;
        data.action = action;
        data.effectCase = EffectCase.AttractorReverse;

        m_effectList.Add(data);

        NeedWaitFlyingToCheckStageFinish = true;

        return data;
    }

    public void AddFlyPartileWithAttractorReverse(FlyAttractor attractor, string name, Vector2 startPos, Action action)
    {
        // Reverse particle parented to the overlay window, so it moves in that window's coordinate
        // space.
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.Particle, name, overlayWindow.transform);

        data.particle.gameObject.SetActive(true);
        var em = data.particle.emission;
        em.enabled = true;
        data.particle.transform.localScale = new Vector3(580 * BaseApplication.BaseSingleton.Factor3D, 580 * BaseApplication.BaseSingleton.Factor3D, 200);
        data.particle.transform.localPosition = new Vector3(startPos.x, startPos.y, 0);

        data.attractor = attractor;
        data.curSpeed = attractor.startSpeed;
        data.action = action;
        data.effectCase = EffectCase.AttractorReverse;
        // Update reads effectWaitTime as an absolute game time, so it starts at 0 and the arrival
        // sets the 0.8 s linger.
        data.effectWaitTime = 0;

        m_effectList.Add(data);
        NeedWaitFlyingToCheckStageFinish = false;

    }

    /// <summary>
    /// Adds the bubble.
    /// </summary>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="pos">Position.</param>
    public void AddFloatEffect(string spriteName, Vector2 pos)
    {
        // Rises 100 units over 0.5 s through the Straight branch on system time, with alpha
        // falling from 1 to 0.
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.UISingleSpriteOnUI, spriteName, null);
        data.sprite.MakePixelPerfect();
        data.sprite.gameObject.SetActive(true);
        data.start = pos;
        data.end = new Vector2(pos.x, pos.y + 100);
        data.effectSprite = EffectSprite.UISingleSpriteOnUI;
        data.startTime = Timer.GetSysTimeSinceStartUp();
        data.effectCase = EffectCase.Straight;
        data.duration = 0.5f;
        data.lifeTime = 0.5f;
        data.attractor = null;
        m_effectList.Add(data);
    }

    /// <summary>
    /// Plain data holder for a start and end position and scale, a sprite name, a duration and a
    /// callback.
    /// </summary>
    public struct CollectWaittingAnim
    {
        public Vector3 posfrom;
        public Vector3 posto;
        public Vector3 scalefrom;
        public Vector3 scaleto;
        public string spname;
        public float duration;
        public Action action;
    }
}
