using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Fly effect manager.
/// </summary>
public partial class FlyEffectManager {

    public float AddFlyEffect(EffectSprite flyCase,string flyImgName,Vector3 from,Vector3 to,float duration = 0f,float startDelay = 0f,Action callback = null)
    {
        AnimParameter pars = new AnimParameter();
        pars.effectName = "default";
        pars.imgName = flyImgName;
        pars.spriteAtlast = flyCase;
        pars.posFrom = from;
        pars.posTo = to;
        pars.duration = duration;
        pars.delay = startDelay;
        pars.callback = callback;
        return AddFlyEffect(pars);
    }

    public float AddFlyEffect(EffectSprite flyCase, string flyImgName, string effectName, Vector3 from, Vector3 to, float duration = 0f, float startDelay = 0f, Action callback = null)
    {
        AnimParameter pars = new AnimParameter();
        pars.effectName = effectName;
        pars.imgName = flyImgName;
        pars.spriteAtlast = flyCase;
        pars.posFrom = from;
        pars.posTo = to;
        pars.duration = duration;
        pars.delay = startDelay;
        pars.callback = callback;
        return AddFlyEffect(pars);
    }

    public float AddFlyEffect(EffectSprite flyCase,string flyImgName,string effectName,string audio, Vector3 from, Vector3 to, float duration = 0f, float startDelay = 0f, Action callback = null)
    {
        AnimParameter pars = new AnimParameter();
        pars.effectName = effectName;
        pars.imgName = flyImgName;
        pars.spriteAtlast = flyCase;
        pars.posFrom = from;
        pars.posTo = to;
        pars.duration = duration;
        pars.delay = startDelay;
        pars.callback = callback;
        pars.audio = audio;
        return AddFlyEffect(pars);
    }

    

    private FlyEffectAnimationParameter GetFlyEffectParameters(string parameterName)
    {
        if (m_animCurveMaps.ContainsKey(parameterName.ToLower()))
        {
            return m_animCurveMaps[parameterName.ToLower()];
        }else
        {
            return m_animCurveMaps["default"];
        }
    }

    /// <summary>
    /// Adds the fly effect.
    /// </summary>
    /// <param name="paras">Animation parameters.</param>
    public float AddFlyEffect(AnimParameter paras)
    {
        FlyEffectData data = GetFreeFlyEffect(paras.spriteAtlast, paras.imgName, null);
        FlyEffectAnimationParameter anim = GetFlyEffectParameters(paras.effectName);

        if (anim == null)
            return -1;

        float duration = paras.duration;
        float delay = paras.delay;

        if (paras.duration == 0)
        {
            duration = anim.flyDuration;
        }

        if(delay == 0)
        {
            delay = anim.flyDely;
        }

        float lifetime = duration + delay;

        data.displayDelyTime =  delay;

        data.trans.localPosition = paras.posFrom;
        data.flyTweenerLifeTime = anim.flyDuration;
        
        

        if (anim.useMoving)
        {
            data.sprite.gameObject.SetActive(true);
            data.sprite.alpha = 1;
            data.sprite.enabled = true;
            if (anim.flySize == Vector2.zero)
            {
                data.sprite.MakePixelPerfect();
            }
            else
            {
                data.sprite.width = (int)anim.flySize.x;
                data.sprite.height = (int)anim.flySize.y;
            }
            int depth = (int)(lifetime * 30);
            if (data.sprite.depth != depth)
            {
                data.sprite.depth = depth;
            }
            data.finishedTweenerLifeTime = 0;
            

            data.sprite.spriteName = paras.imgName;
            data.posTweener.from = paras.posFrom;
            data.posTweener.to = paras.posTo;
            data.posTweener.duration = duration;
            data.posTweener.animationCurve = anim.movingPos;
            data.posTweener.onFinished.Clear();


            if (anim.withCurveFly)
            {
                data.curvePosTweener.transform.localPosition = Vector3.zero;
                data.curvePosTweener.duration = duration;
                data.curvePosTweener.animationCurve = anim.curvePos;
                if(anim.curveFlyCase  == CurveFlyCase.Y)
                {
                    data.curvePosTweener.from = Vector3.zero;
                    data.curvePosTweener.to = anim.curvePosTo;
                }else if(anim.curveFlyCase == CurveFlyCase.XY)
                {
                    data.posTweener.to = new Vector3(paras.posTo.x, paras.posFrom.y,0);
                    data.curvePosTweener.from = Vector3.zero;
                    data.curvePosTweener.to = new Vector3(0, paras.posTo.y - paras.posFrom.y, 0);
                }
            }


            if(anim.trailing !=null)
            {

                GameObject trailing = GameObjectPool.Instance.Instantiate(anim.trailing, GameObjectPool.CacheLevel.Cache5min);
                if(GameObjectPool.Instance.IsCacheObject(trailing))
                {
                    List<ParticleSystem> pars = new List<ParticleSystem>();
                    UIToolkits.FindComponents<ParticleSystem>(trailing.transform, pars);
                    foreach (ParticleSystem par in pars)
                    {
                        var em = par.emission;
                        em.enabled = true;
                    }
                }
                trailing.transform.parent = data.sprite.transform;
                trailing.transform.localScale = Vector3.one;
                trailing.transform.localPosition = Vector3.zero;
                trailing.name = "trailing";
                trailing.gameObject.SetActive(true);

                if(anim.trailingDuration == 0)
                {
                    data.effectWaitTime = 1f;
                }
                else
                {
                    data.effectWaitTime = anim.trailingDuration;
                }
                data.trailing = trailing.transform;
                data.playingTrailing = true;
            }

            if (anim.useMovingScale)
            {
                if(paras.scaleDuration == 0)
                {
                    if(anim.movingScaleDuration == 0)
                    {
                        data.scaleTweener.duration = anim.flyDuration;
                    }else
                    {
                        data.scaleTweener.duration = anim.movingScaleDuration;
                    }
                }else
                {
                    data.scaleTweener.duration = paras.scaleDuration;
                }
                data.scaleTweener.animationCurve = anim.movingScale;
                if(paras.scaleFrom == Vector3.zero)
                {
                    data.scaleTweener.from = anim.movingScaleFrom;
                }else
                {
                    data.scaleTweener.from = paras.scaleFrom;
                }

                if(paras.scaleTo == Vector3.zero)
                {
                    data.scaleTweener.to = anim.movingScaleTo;
                }else
                {
                    data.scaleTweener.to = paras.scaleTo;
                }
                
                data.scaleTweener.style = anim.movingScaleType;
                data.scaleTweener.direction = AnimationOrTween.Direction.Forward;
                data.scaleTweener.ResetToBeginning();
                data.scaleTweener.PlayForward();
                data.scaleTweener.enabled = true;
            }

            if (anim.useMovingRatation)
            {
                if(paras.rotationDuration == 0)
                {
                    if(anim.movingRotationDuration == 0)
                    {
                        data.rotationTweener.duration = anim.flyDuration;
                    }else
                    {
                        data.rotationTweener.duration = anim.movingRotationDuration;
                    }
                }else
                {
                    data.rotationTweener.duration = paras.rotationDuration;
                }
                data.rotationTweener.animationCurve = anim.movingRatation;
                if(paras.rotationFrom == Vector3.zero)
                {
                    data.rotationTweener.from = anim.movingRotationFrom;
                }else
                {
                    data.rotationTweener.from = paras.rotationFrom;
                }

                if (paras.rotationTo == Vector3.zero)
                {
                    data.rotationTweener.to = anim.movingRotationTo;
                }else
                {
                    data.rotationTweener.to = paras.rotationTo;
                }
                

                data.rotationTweener.style = anim.movingRotationType;
                data.rotationTweener.direction = AnimationOrTween.Direction.Forward;
                data.rotationTweener.ResetToBeginning();
                data.rotationTweener.PlayForward();
                data.rotationTweener.enabled = true;
            }

            if (anim.useMovingAlpha)
            {
                if(paras.alphaDuration == 0)
                {
                    if(anim.movingAlphaDuration == 0)
                    {
                        data.alphaTweener.duration = anim.flyDuration;
                    }else
                    {
                        data.alphaTweener.duration = anim.movingAlphaDuration;
                    }
                }else
                {
                    data.alphaTweener.duration = paras.alphaDuration;
                }
                data.alphaTweener.animationCurve = anim.movingAlpha;
                if(paras.alphaFrom == 0)
                {
                    data.alphaTweener.from = anim.movingAlphaFrom;
                }else
                {
                    data.alphaTweener.from = paras.alphaFrom;
                }

                if (paras.alphaTo == 0)
                {
                    data.alphaTweener.to = anim.movingAlphaTo;
                }else
                {
                    data.alphaTweener.to = paras.alphaTo;
                }
                
                data.alphaTweener.style = anim.movingAlphaType;
                data.alphaTweener.direction = AnimationOrTween.Direction.Forward;
                data.alphaTweener.ResetToBeginning();
                data.alphaTweener.PlayForward();
                data.alphaTweener.enabled = true;
            }

            float maxTime = 0;
            float maxDelay = 0;

            if (anim.useFinishedScale || anim.useFinishedAlpha || anim.useFinishedRotation || anim.arrivedEffect!=null)
            {
                maxTime = Math.Max(anim.finishedAlphaDuration, anim.finishedScaleDuration);
                maxTime = Math.Max(maxTime, anim.finishedRotationDuration);
                maxTime = Math.Max(maxTime, anim.finishedRotationDuration);
                maxDelay = Math.Max(anim.finishedAlphaDely, anim.finishedScaleDely);
                maxDelay = Math.Max(maxDelay, anim.finishedRotationDely);
                lifetime += maxDelay + maxTime;

                if (anim.arrivedEffect != null)
                {
                    data.effectWaitTime = Math.Max(anim.arrivedDuration, data.effectWaitTime);
                }

                data.finishedTweenerLifeTime = maxTime;

                EventDelegate.Set(data.posTweener.onFinished, () =>
                {
                    //重置动画类型为一次
                    data.rotationTweener.style = UITweener.Style.Once;
                    data.scaleTweener.style = UITweener.Style.Once;
                    data.alphaTweener.style = UITweener.Style.Once;
                    if (anim.arrivedEffect != null)
                    {

                        GameObject arrivedEffect = GameObjectPool.Instance.Instantiate(anim.arrivedEffect, GameObjectPool.CacheLevel.Cache5min);
                        if (GameObjectPool.Instance.IsCacheObject(arrivedEffect))
                        {
                            List<ParticleSystem> pars = new List<ParticleSystem>();
                            UIToolkits.FindComponents<ParticleSystem>(arrivedEffect.transform, pars);
                            foreach (ParticleSystem par in pars)
                            {
                                var em = par.emission;
                                em.enabled = true;
                            }
                        }
                        arrivedEffect.transform.parent = data.sprite.transform;
                        arrivedEffect.transform.localScale = Vector3.one;
                        arrivedEffect.transform.localPosition = Vector3.zero;
                        arrivedEffect.name = "arrived";
                        arrivedEffect.gameObject.SetActive(true);
                        data.arrivedEffect = arrivedEffect.transform;
                    }

                    if (anim.useFinishedRotation)
                    {
                        data.rotationTweener.animationCurve = anim.finishedRotation;
                        data.rotationTweener.from = anim.finishedRotationFrom;
                        data.rotationTweener.to = anim.finishedRotationTo;
                        data.rotationTweener.duration = anim.finishedRotationDuration;
                        data.rotationTweener.delay = anim.finishedRotationDely;

                        data.rotationTweener.direction = AnimationOrTween.Direction.Forward;
                        data.rotationTweener.ResetToBeginning();
                        data.rotationTweener.PlayForward();
                        data.rotationTweener.enabled = true;
                    }

                    if (anim.useFinishedScale)
                    {
                        data.scaleTweener.animationCurve = anim.finishedScale;
                        data.scaleTweener.from = anim.finishedScaleFrom;
                        data.scaleTweener.to = anim.finishedScaleTo;
                        data.scaleTweener.duration = anim.finishedScaleDuration;
                        data.scaleTweener.delay = anim.finishedScaleDely;

                        data.scaleTweener.direction = AnimationOrTween.Direction.Forward;
                        data.scaleTweener.ResetToBeginning();
                        data.scaleTweener.PlayForward();
                        data.scaleTweener.enabled = true;
                    }

                    if (anim.useFinishedAlpha)
                    {
                        data.alphaTweener.animationCurve = anim.finishedAlpha;
                        data.alphaTweener.from = anim.finishedAlphaFrom;
                        data.alphaTweener.to = anim.finishedAlphaTo;
                        data.alphaTweener.duration = anim.finishedAlphaDuration;
                        data.alphaTweener.delay = anim.finishedAlphaDely;

                        data.alphaTweener.direction = AnimationOrTween.Direction.Forward;
                        data.alphaTweener.ResetToBeginning();
                        data.alphaTweener.PlayForward();
                        data.alphaTweener.enabled = true;
                    }
                });
            }

            data.posTweener.direction = AnimationOrTween.Direction.Forward;
            data.posTweener.ResetToBeginning();
            data.posTweener.PlayForward();
            data.posTweener.enabled = true;

            if (anim.withCurveFly)
            {
                data.curvePosTweener.direction = AnimationOrTween.Direction.Forward;
                data.curvePosTweener.ResetToBeginning();
                data.curvePosTweener.PlayForward();
                data.curvePosTweener.enabled = true;
            }

            if(!string.IsNullOrEmpty(anim.shadowImg))
            {
                data.shadow.gameObject.SetActive(true);
                data.shadow.enabled = true;
                data.shadow.spriteName = anim.shadowImg;
                if(anim.shadowSize != Vector2.zero)
                {
                    data.shadow.width = (int)anim.shadowSize.x;
                    data.shadow.height = (int)anim.shadowSize.y;
                }else
                {
                    data.shadow.width = data.sprite.width;
                    data.shadow.height = data.sprite.height;
                }
                
                data.shadow.transform.localPosition = Vector3.zero;
                data.shadow.transform.localPosition = anim.shadowOffSet;
                data.shadowScaleTweener.from = data.scaleTweener.from;
                data.shadowScaleTweener.to = data.scaleTweener.to;
                data.shadowScaleTweener.animationCurve = data.scaleTweener.animationCurve;
                data.shadowScaleTweener.duration = data.scaleTweener.duration;
                data.shadowScaleTweener.direction = AnimationOrTween.Direction.Forward;
                data.shadowScaleTweener.ResetToBeginning();
                data.shadowScaleTweener.PlayForward();
            }
        }else if(anim.useMovingObj)
        {
            if (anim.movingObj != null)
            {
                data.trans.localPosition = Vector3.zero;
                data.sprite.gameObject.SetActive(false);

                GameObject movingEffect = UIToolkits.Instantiate(anim.movingObj);
                movingEffect.transform.parent = data.trans;
                movingEffect.transform.localScale = Vector3.one;
                movingEffect.transform.localPosition = Vector3.zero;
                movingEffect.transform.name = "movingObj";
                movingEffect.gameObject.SetActive(true);
                ReplayTweener re = movingEffect.GetComponent<ReplayTweener>();
                if (re == null)
                {
                    re = movingEffect.AddComponent<ReplayTweener>();
                }
                re.enabled = true;
                TweenPosition pos = null;
                UISprite image = UIToolkits.FindComponent<UISprite>(movingEffect.transform, "MoveItem");
                if (image == null)
                {
                    throw new Exception(anim.movingObj.name + "找不到 MoveItem!");
                }

                pos = movingEffect.transform.GetChild(0).GetComponent<TweenPosition>();
                if(pos == null)
                {
                    throw new Exception(anim.movingObj.name + " 请保证 transform.GetChild(0) 可以获取到位移物件!");
                }

                pos.transform.localPosition = paras.posFrom;

                pos.from = paras.posFrom;
                if (pos.name == "Move-XY")
                {
                    pos.to = paras.posTo;
                }else if(pos.name == "Move-X")
                {
                    pos.to = new Vector3(paras.posTo.x, 0, 0);
                    TweenPosition pos1 = UI_Extensions.FindChild<TweenPosition>(pos.transform, "Move-Y");
                    if(pos1 != null)
                    {
                        pos1.from = Vector3.zero;
                        pos1.to = new Vector3(0, paras.posTo.y, 0);
                    }
                }else if(pos.name == "Move-Y")
                {
                    pos.to = new Vector3(0, paras.posTo.y, 0);
                    TweenPosition pos1 = UI_Extensions.FindChild<TweenPosition>(pos.transform, "Move-X");
                    if (pos1 != null)
                    {
                        pos1.from = Vector3.zero;
                        pos1.to = new Vector3(paras.posTo.x, 0, 0);
                    }
                } 

                Transform target = UIToolkits.FindComponent<Transform>(movingEffect.transform, "Target");
                if (target != null)
                {
                    target.localPosition = paras.posTo;
                }

                image.spriteName = paras.imgName;
                image.enabled = true;
            }else
            {
                throw new Exception(anim.curveName + "没有挂载任何位移动画资源!");
            }
        }else
        {
            throw new Exception(anim.curveName + "没有勾选任何位移动画!");
        }
        data.effectSprite = paras.spriteAtlast;
        data.action = paras.callback;
        data.audioTime = anim.audioTime;
        data.audioName = string.IsNullOrEmpty(paras.audio) ? anim.audioName : paras.audio;
        if (paras.spriteAtlast == EffectSprite.UISingleSpriteOnUI || paras.spriteAtlast == EffectSprite.UIBoardSpriteOnUI)
        {
            data.startTime = Timer.GetSysTimeSinceStartUp();
        }
        else
        {
            data.startTime = Timer.GetGameTimeSinceStartUp();
        }
            
        data.effectCase = EffectCase.TweenerFly;
        data.lifeTime = lifetime;

        if (anim.callbackTime > 0)
        {
            data.callbackTime = anim.callbackTime + data.displayDelyTime;
        }
        else
        {
            data.callbackTime = lifetime;
        }

        data.attractor = null;
        m_effectList.Add(data);
        data.trans.gameObject.SetActive(data.displayDelyTime == 0);
        return data.callbackTime;
    }

    public void AddFlyEffectWithScale(EffectSprite flyCase, string name, Vector2 posFrom, Vector2 posTo, Vector2 scaleFrom, Vector2 scaleTo, float fromAlpha, float toAlpha, float duration, float startDelay = 0f, Action callback = null)
    {
        FlyEffectData data = GetFreeFlyEffect(flyCase,name,null);

        data.sprite.gameObject.SetActive(true);
        data.sprite.MakePixelPerfect();
		data.posTweener.from = posFrom;
		data.posTweener.to = posTo;
		data.posTweener.duration = duration;
		data.posTweener.delay = startDelay;
		data.posTweener.ResetToBeginning();
		data.posTweener.PlayForward();
		data.scaleTweener.from = scaleFrom;
		data.scaleTweener.to = scaleTo;
		data.scaleTweener.duration = duration;
		data.scaleTweener.ResetToBeginning();
		data.scaleTweener.delay = startDelay;
		data.scaleTweener.PlayForward();

		data.alphaTweener.duration = duration; 
		data.alphaTweener.from = fromAlpha; 
		data.alphaTweener.to = toAlpha; 
		data.alphaTweener.delay = startDelay; 
		data.alphaTweener.ResetToBeginning (); 
		data.alphaTweener.PlayForward (); 

		data.effectSprite = flyCase;
        data.action = callback;
        data.duration = duration;
        if (flyCase == EffectSprite.UISingleSpriteOnUI || flyCase == EffectSprite.UIBoardSpriteOnUI)
        {
            data.startTime = Timer.GetSysTimeSinceStartUp();
        }
        else
        {
            data.startTime = Timer.GetGameTimeSinceStartUp();
        }
        data.effectCase = EffectCase.TweenerFly;
        data.lifeTime = duration + startDelay;
        data.attractor = null;

        m_effectList.Add(data);
    }


    public void AddFlyPartile(string name,Vector3 from,Vector3 to,float duration,Transform parant,float startDelay = 0f ,float lifeTime = 0f,string audio = "")
    {
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.Particle,name,parant);

        if (startDelay == 0)
        {
            data.particle.gameObject.SetActive(true);
            data.particle.Play();
        }

        if(lifeTime == 0)
        {
            lifeTime = duration;
        }

        if (!string.IsNullOrEmpty(audio))
        {
            AudioController.Play(audio);
        }

        data.duration = duration;
        data.startTime = Timer.GetGameTimeSinceStartUp() + startDelay;
        data.start = from;
        data.end = to;
        data.lifeTime = lifeTime;

        data.effectWaitTime = 0.3f;
        data.effectCase = EffectCase.Straight;
        m_effectList.Add(data);

    }

    public void AddFlyPartile(string name, Vector3 from, Vector3 to, float duration, Transform parant, System.Action callback)
    {
        FlyEffectData data = GetFreeFlyEffect(EffectSprite.Particle, name, parant);

        data.particle.gameObject.SetActive(true);
        data.particle.Play();

        data.duration = duration;
        data.startTime = Timer.GetGameTimeSinceStartUp();
        data.start = from;
        data.end = to;
        data.lifeTime = duration;
        data.action = callback;

        data.effectWaitTime = 0.3f;
        data.effectCase = EffectCase.Straight;
        data.particle.transform.localPosition = from;
        data.particle.transform.localScale = Vector3.one;
        m_effectList.Add(data);
    }

    public void PlayFlyEffectWithCount(Camera camera, Transform from, Transform to, int addnum, Action<int, int> callback, EffectCase moveCase, EffectSprite flyCase = EffectSprite.UIBoardSpriteOnUI)
    {
        Vector2 fromPos = UIToolkits.GetUIObjectScreenPos(from, camera);
        int flyCount = 0;

        UISprite effectTarget = null;

        Vector2 pos = Vector2.zero;
        
        pos = UIToolkits.GetUIObjectScreenPos(to, camera);
        effectTarget = to.GetComponent<UISprite>();

        if (addnum > 100)
        {
            flyCount = Math.Min(addnum / 10, 20);
        }
        else
        {
            flyCount = Math.Max(1, addnum / 2);
        }


        string spriteName = effectTarget.spriteName;

        int midPos = BaseApplication.BaseSingleton.Width / 2;

        float xPos = 0;
        float xOff = 0;

        if (fromPos.x > midPos)
        {
            xPos = fromPos.x;
            xOff = -500;
        }
        else
        {
            xPos = -fromPos.x;
            xOff = 500;
        }

        float xOffGap = xOff / flyCount;

        for (int i = 0; i < flyCount; i++)
        {
            int idx = i;
            FlyAttractor attractor = new FlyAttractor();
            if (moveCase == EffectCase.Attractor)
            {

                attractor.attractor = pos;
                attractor.attractorAcc = 400;
                attractor.gravity = 100;
                attractor.startTime = Time.realtimeSinceStartup;
                attractor.startAttractWaitTime = UnityEngine.Random.Range(0.2f, 0.4f);
                attractor.startSpeed = new Vector2(xPos + i * xOffGap, -100);

                AddFlyEffectWithAttractor(attractor, flyCase, spriteName, fromPos, () => {
                    if (callback != null)
                        callback(flyCount, idx + 1);
                    if (effectTarget == null)
                    {
#if UNITY_EDITOR
                        Debug.Log(spriteName + " is null!");
#endif
                        return;
                    }
                    Animation anim = effectTarget.GetComponent<Animation>();
                    if (anim != null)
                    {
                        anim.Rewind();
                        anim.Play();
                    }
                });
            }else if(moveCase == EffectCase.AttractorReverse)
            {
                float off = 200;

                if (fromPos.x > midPos)
                {
                    off = 300;
                }

                attractor.attractor = pos;
                attractor.attractorAcc = 500;
                attractor.gravity = 100;
                attractor.startTime = Time.realtimeSinceStartup;
                attractor.startAttractWaitTime = UnityEngine.Random.Range(0.2f, 0.4f);
                attractor.startSpeed = new Vector2(UnityEngine.Random.Range(-150, 150), off);

                AddFlyEffectWithAttractorReverse(attractor, flyCase,spriteName, fromPos, () => {
                    if (callback != null)
                        callback(flyCount, idx + 1);
                    if (effectTarget == null)
                    {
#if UNITY_EDITOR
                        Debug.Log(spriteName + " is null!");
#endif
                        return;
                    }
                    Animation anim = effectTarget.GetComponent<Animation>();
                    if (anim != null)
                    {
                        anim.Rewind();
                        anim.Play();
                    }
                }, false);
            }
        }
    }

    /// <summary>
    /// Angle in degrees of the direction between two points, offset by 90.
    /// </summary>
    /// <param name="from">The first point.</param>
    /// <param name="to">The second point.</param>
    public float angle_360(Vector3 from, Vector3 to)
    {
        float dx = from.x - to.x;
        float dy = from.y - to.y;
        float distance = Mathf.Sqrt(Mathf.Pow(dx, 2) + Mathf.Pow(dy, 2));
        float cos = dx / distance;
        float rad = Mathf.Acos(cos);
        float hd = 180 / (Mathf.PI / rad);
        if (float.IsNaN(hd))
            hd = 0;
        if (dy < 0)
        {
            hd = -hd;
        }
        else if (dy == 0 && dx < 0)
        {
            hd = 180;
        }
        return hd + 90;
    }
}
