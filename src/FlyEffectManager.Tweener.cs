/*
 * Plays configured attachment animations over an existing UI object. A named
 * TweenAttchmentParameter is looked up, and the target is either a clone of the attached transform
 * or, for image requests, a pooled fly sprite placed on it. Up to four NGUI tweeners are
 * configured, with any nonzero per-call value overriding the parameter's. An optional pooled
 * particle is attached, lifetime and callback time are derived, and the entry is registered as
 * TweenerAttach. From there the TweenerAttach branch of Update drives its timed stages and
 * RemoveData tears it down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Fly effect manager.
/// </summary>
public partial class FlyEffectManager
{

    /// <summary>
    /// The name is matched regardless of case. Unlike the fly-curve lookup there is no default
    /// entry, so an unknown name throws with that name.
    /// </summary>
    private TweenAttchmentParameter GetTweenerAttachmentParameter(string attachName)
    {
        if (m_attchmentAnimMaps.ContainsKey(attachName.ToLower()))
        {
            return m_attchmentAnimMaps[attachName.ToLower()];

        }
        else
        {
            throw new Exception("not found attach anim " + attachName);
        }
    }

    /// <summary>
    /// The delay becomes the display delay: the clone stays hidden, and lifetime and callback time
    /// shift by the same amount.
    /// </summary>
    public Transform AddTweenerAnim(string attachName, Transform attachTrans, float delay = 0f, Action callback = null)
    {
        AnimParameter para = new AnimParameter();
        para.effectName = attachName;
        para.callback = callback;
        para.delay = delay;
        return AddTweenerAnim(para, attachTrans);
    }

    /// <summary>
    /// Same as above with no delay.
    /// </summary>
    public Transform AddTweenerAnim(string attachName, Transform attachTrans, Action callback = null)
    {
        AnimParameter para = new AnimParameter();
        para.effectName = attachName;
        para.callback = callback;
        para.delay = 0f;
        return AddTweenerAnim(para, attachTrans);
    }

    public Transform AddTweenerAnim(AnimParameter pars, Transform attachTrans)
    {

        TweenAttchmentParameter para = GetTweenerAttachmentParameter(pars.effectName);
        if (para == null)
            return null;

        // With hideSelfOnPlay, the original disappears at once. Update keeps it hidden while the
        // entry lives, and RemoveData shows it again.
        if (para.hideSelfOnPlay && attachTrans != null)
        {
            attachTrans.gameObject.SetActive(false);
        }

        Vector3 fromPos = Vector3.zero;
        Vector3 toPos = Vector3.zero;

        FlyEffectData data = null;
        // By default the attached object is cloned and the clone is animated in its place.
        // Positions here are local, taken from the original.
        if (!pars.justImg)
        {
            data = new FlyEffectData();

            GameObject modelObj = null;

            modelObj = UIToolkits.Instantiate(attachTrans.gameObject);

            ShowSimpleUIEffect showEffect = modelObj.GetComponent<ShowSimpleUIEffect>();
            if(showEffect != null)
            {
                UnityEngine.Object.Destroy(showEffect);
            }
            // From and to both start at the original local position. The position stage adds
            // offsets to one end later.
            fromPos = attachTrans.localPosition;
            toPos = attachTrans.localPosition;
            data.tweenAttachTrans = attachTrans;

            // Any of the four tweeners the clone lacks is added, because all four are set up and
            // reset later without null checks.
            data.posTweener = modelObj.GetComponent<TweenPosition>();
            if (data.posTweener == null)
            {
                data.posTweener = modelObj.AddComponent<TweenPosition>();
            }

            data.scaleTweener = modelObj.GetComponent<TweenScale>();
            if (data.scaleTweener == null)
            {
                data.scaleTweener = modelObj.AddComponent<TweenScale>();
            }

            data.alphaTweener = modelObj.GetComponent<TweenAlpha>();
            if (data.alphaTweener == null)
            {
                data.alphaTweener = modelObj.AddComponent<TweenAlpha>();
            }

            data.rotationTweener = modelObj.GetComponent<TweenRotation>();
            if (data.rotationTweener == null)
            {
                data.rotationTweener = modelObj.AddComponent<TweenRotation>();
            }

            data.trans = modelObj.transform;

            if (modelObj.GetComponent<UIWidget>() == null)
            {
                modelObj.AddComponent<UIWidget>();
            }

            // Buttons on the clone are disabled so the animated copy does not respond to input.
            List<UIButton> btns = new List<UIButton>();
            UIToolkits.FindComponents<UIButton>(modelObj.transform, btns);
            foreach (UIButton btn in btns)
            {
                btn.enabled = false;
            }

            // Each widget's depth rises by para.depth plus its index. For example, depth 10 over
            // widgets at 0, 2 and 5 gives 10, 13 and 17.
            if (para.depth > 0)
            {
                List<UIWidget> widgets = new List<UIWidget>();
                UIToolkits.FindComponents<UIWidget>(data.trans, widgets);

                for (int i = 0; i < widgets.Count; i++)
                {
                    widgets[i].depth += para.depth + i;
                }
            }
        }
        else
        {
            // Image mode takes a pooled fly sprite instead. Its positions are screen positions
            // from the game or UI camera, and its world position is copied from the attached
            // transform.
            Vector3 worldVec3 = Vector3.zero;
            data = GetFreeFlyEffect(pars.spriteAtlast, pars.imgName,null);
            if (attachTrans != null)
            {
                if (data.effectSprite == EffectSprite.GameElemSprite || data.effectSprite == EffectSprite.UISIngleSprite || data.effectSprite == EffectSprite.GameElemSprite1)
                {
                    fromPos = UIToolkits.GetUIObjectScreenPos(attachTrans, m_gameCamera);
                    toPos = UIToolkits.GetUIObjectScreenPos(attachTrans, m_gameCamera);
                    
                }
                else
                {
                    fromPos = UIToolkits.GetUIObjectScreenPos(attachTrans, m_uiCamera);
                    toPos = UIToolkits.GetUIObjectScreenPos(attachTrans, m_uiCamera);
                }
                worldVec3 = attachTrans.position;
            }
            else
            {
                // Without an attached transform, posFrom serves as both ends and as the world
                // position.
                fromPos = pars.posFrom;
                toPos = pars.posFrom;
                worldVec3 = fromPos;
            }
            data.sprite.spriteName = pars.imgName;
            data.sprite.gameObject.SetActive(true);
            data.sprite.enabled = true;
            data.sprite.alpha = 1;
            data.trans.position = worldVec3;
            // A configured spriteSize sets width and height; otherwise the sprite takes its
            // pixel-perfect size.
            if(para.spriteSize != Vector2.zero)
            {
                data.sprite.width = (int)para.spriteSize.x;
                data.sprite.height = (int)para.spriteSize.y;
            }else
            {
                data.sprite.MakePixelPerfect();
            }
            
        }

        data.hideSelf = para.hideSelfOnPlay;
        // Tweeners follow the game's time scale and start disabled. Only the stages this parameter
        // enables are played below.
        data.posTweener.ignoreTimeScale = false;
        data.scaleTweener.ignoreTimeScale = false;
        data.alphaTweener.ignoreTimeScale = false;
        data.rotationTweener.ignoreTimeScale = false;
        
        data.posTweener.enabled = false;
        data.scaleTweener.enabled = false;
        data.alphaTweener.enabled = false;
        data.rotationTweener.enabled = false;

        float timeMax = 0;
        float delyMax = 0;

        data.action = pars.callback;

        // The particle comes from the pool, with emission re-enabled on reused instances. It sits
        // under the sprite in image mode or under the clone otherwise, and stays hidden until
        // tweenParticleTime.
        if(para.particle!= null)
        {

            GameObject particleObj = GameObjectPool.Instance.Instantiate(para.particle, GameObjectPool.CacheLevel.Cache5min);
            
            if(GameObjectPool.Instance.IsCacheObject(particleObj))
            {
                List<ParticleSystem> pars1 = new List<ParticleSystem>();
                UIToolkits.FindComponents<ParticleSystem>(particleObj.transform, pars1);
                foreach (ParticleSystem par in pars1)
                {
                    var em = par.emission;
                    em.enabled = true;
                }
            }

            if (pars.justImg)
            {
                particleObj.transform.parent = data.sprite.transform;
            }
            else
            {
                particleObj.transform.parent = data.trans;
            }
            particleObj.transform.localScale = Vector3.one;
            particleObj.transform.localPosition = para.particlePos;

            data.tweenParticle = particleObj;
            data.tweenParticle.gameObject.SetActive(false);
            data.tweenParticleTime = para.particleTime;

            // The linger before removal is totalTime capped at 1 s. For example, 2.5 gives 1 and
            // 0.4 gives 0.4.
            if (para.totalTime > 1)
            {
                data.effectWaitTime = 1;
            }else
            {
                data.effectWaitTime = para.totalTime;
            }

            

        }



        // Each stage uses the per-call value when it is nonzero and the parameter's value
        // otherwise. timeMax and delyMax keep the longest duration and delay seen.
        if (para.useAlpha)
        {
            if (pars.alphaDuration == 0)
            {
                timeMax = Mathf.Max(timeMax, para.alphaDuration);
            }
            else
            {
                timeMax = Mathf.Max(timeMax, pars.alphaDuration);
            }

            if (pars.alphaDely == 0)
            {
                delyMax = Mathf.Max(delyMax, para.alphaDely);
            }
            else
            {
                delyMax = Mathf.Max(delyMax, pars.alphaDely);
            }

            data.alphaTweener.style = para.alphaType;
            if (pars.alphaFrom == 0)
            {
                data.alphaTweener.from = para.alphaFrom;
            }
            else
            {
                data.alphaTweener.from = pars.alphaFrom;
            }

            if (pars.alphaTo == 0)
            {
                data.alphaTweener.to = para.alphaTo;
            }
            else
            {
                data.alphaTweener.to = pars.alphaTo;
            }

            if (pars.alphaDuration == 0)
            {
                data.alphaTweener.duration = para.alphaDuration;
            }
            else
            {
                data.alphaTweener.duration = pars.alphaDuration;
            }

            if (pars.alphaDely == 0)
            {
                data.alphaTweener.delay = para.alphaDely;
            }
            else
            {
                data.alphaTweener.delay = pars.alphaDely;
            }

            data.alphaTweener.animationCurve = para.alphaCure;
            data.alphaTweener.ResetToBeginning();
            data.alphaTweener.PlayForward();
        }

        if (para.usePos)
        {
            if (pars.posDuration == 0)
            {
                timeMax = Mathf.Max(timeMax, para.posDuration);
            }
            else
            {
                timeMax = Mathf.Max(timeMax, pars.posDuration);
            }

            if (pars.posDely == 0)
            {
                delyMax = Mathf.Max(delyMax, para.posDely);
            }
            else
            {
                delyMax = Mathf.Max(delyMax, pars.posDely);
            }

            data.posTweener.style = para.posType;
            // posReverse flies in, from base plus offset back to base. Otherwise the clone flies
            // out from base to base plus offset. Per-call posFrom and posTo act as offsets, not
            // absolute points.
            if (para.posReverse)
            {
                if (pars.posFrom == Vector3.zero)
                {
                    data.posTweener.from = new Vector3(fromPos.x + para.posMoveOffset.x, fromPos.y + para.posMoveOffset.y, fromPos.z + para.posMoveOffset.z);
                }
                else
                {
                    data.posTweener.from = new Vector3(fromPos.x + pars.posFrom.x, fromPos.y + pars.posFrom.y, fromPos.z + pars.posFrom.z);
                }
                
                data.posTweener.to = toPos;
            }
            else
            {
                data.posTweener.from = fromPos;
                if(pars.posTo == Vector3.zero)
                {
                    data.posTweener.to = new Vector3(toPos.x + para.posMoveOffset.x, toPos.y + para.posMoveOffset.y, toPos.z + para.posMoveOffset.z);
                }else
                {
                    data.posTweener.to = new Vector3(toPos.x + pars.posTo.x, toPos.y + pars.posTo.y, toPos.z + pars.posTo.z);
                }
                
            }
            if (pars.posDuration == 0)
            {
                data.posTweener.duration = para.posDuration;
            }
            else
            {
                data.posTweener.duration = pars.posDuration;
            }
            if (pars.posDely == 0)
            {
                data.posTweener.delay = para.posDely;
            }
            else
            {
                data.posTweener.delay = pars.posDely;
            }

            data.posTweener.animationCurve = para.posCure;
            data.posTweener.ResetToBeginning();
            data.posTweener.PlayForward();
        }

        if (para.useScale)
        {
            // Scale ends are multiplied by the attached object's scale. For example, an attached
            // scale of (2, 2, 1) and a from of (0.5, 0.5, 1) start at (1, 1, 1).
            Vector3 itemScale = Vector3.one;
            if (attachTrans != null)
                itemScale = attachTrans.localScale;

            if (pars.scaleDuration == 0)
            {
                timeMax = Mathf.Max(timeMax, para.scaleDuration);

            }
            else
            {
                timeMax = Mathf.Max(timeMax, pars.scaleDuration);
            }

            if (pars.scaleDely == 0)
            {
                delyMax = Mathf.Max(delyMax, para.scaleDely);

            }
            else
            {
                delyMax = Mathf.Max(delyMax, pars.scaleDely);
            }

            data.scaleTweener.style = para.scaleType;
            if (pars.scaleFrom != Vector3.zero)
            {
                data.scaleTweener.from = new Vector3(pars.scaleFrom.x * itemScale.x, pars.scaleFrom.y * itemScale.y, pars.scaleFrom.z * itemScale.z);

            }
            else
            {
                data.scaleTweener.from = new Vector3(para.scaleFrom.x * itemScale.x, para.scaleFrom.y * itemScale.y, para.scaleFrom.z * itemScale.z);

            }

            if (pars.scaleTo != Vector3.zero)
            {
                data.scaleTweener.to = new Vector3(pars.scaleTo.x * itemScale.x, pars.scaleTo.y * itemScale.y, pars.scaleTo.z * itemScale.z);
            }
            else
            {
                data.scaleTweener.to = new Vector3(para.scaleTo.x * itemScale.x, para.scaleTo.y * itemScale.y, para.scaleTo.z * itemScale.z);
            }

            if (pars.scaleDuration > 0)
            {
                data.scaleTweener.duration = pars.scaleDuration;
            }
            else
            {
                data.scaleTweener.duration = para.scaleDuration;
            }

            if (pars.scaleDely > 0)
            {
                data.scaleTweener.delay = pars.scaleDely;
            }
            else
            {
                data.scaleTweener.delay = para.scaleDely;
            }
            data.scaleTweener.animationCurve = para.scaleCure;
            data.scaleTweener.ResetToBeginning();
            data.scaleTweener.PlayForward();
        }

        if (para.useRotation)
        {

            if (pars.rotationDuration == 0)
            {
                timeMax = Mathf.Max(timeMax, para.rotationDuration);
            }
            else
            {
                timeMax = Mathf.Max(timeMax, pars.rotationDuration);
            }

            if (pars.rotationDely == 0)
            {
                delyMax = Mathf.Max(delyMax, para.rotationDely);
            }
            else
            {
                delyMax = Mathf.Max(delyMax, pars.rotationDely);
            }

            data.rotationTweener.style = para.rotationType;
            // Rotation ends are offsets added to the target's current local Euler angles.
            if (pars.rotationFrom != Vector3.zero)
            {
                data.rotationTweener.from = new Vector3(pars.rotationFrom.x+data.trans.localEulerAngles.x, pars.rotationFrom.y + data.trans.localEulerAngles.y, pars.rotationFrom.z + data.trans.localEulerAngles.z);
            }
            else
            {
                data.rotationTweener.from = new Vector3(para.rotationFrom.x + data.trans.localEulerAngles.x, para.rotationFrom.y + data.trans.localEulerAngles.y, para.rotationFrom.z + data.trans.localEulerAngles.z);
            }

            if (pars.rotationTo != Vector3.zero)
            {
                data.rotationTweener.to = new Vector3(pars.rotationTo.x+ data.trans.localEulerAngles.x, pars.rotationTo.y + data.trans.localEulerAngles.y, pars.rotationTo.z + data.trans.localEulerAngles.z);
            }
            else
            {
                data.rotationTweener.to = new Vector3(para.rotationTo.x + data.trans.localEulerAngles.x, para.rotationTo.y + data.trans.localEulerAngles.y, para.rotationTo.z + data.trans.localEulerAngles.z);
            }

            if (pars.rotationDuration > 0)
            {
                data.rotationTweener.duration = pars.rotationDuration;
            }
            else
            {
                data.rotationTweener.duration = para.rotationDuration;
            }

            if (pars.rotationDely > 0)
            {
                data.rotationTweener.delay = pars.rotationDely;
            }
            else
            {
                data.rotationTweener.delay = para.rotationDely;
            }
            data.rotationTweener.animationCurve = para.rotationCure;
            data.rotationTweener.ResetToBeginning();
            data.rotationTweener.PlayForward();
        }

        // startTime uses system time, and effectSprite is set to UISingleSpriteOnUI so that Update
        // reads the same clock.
        data.startTime = Timer.GetSysTimeSinceStartUp();

        data.displayDelyTime = pars.delay;
        data.effectSprite = EffectSprite.UISingleSpriteOnUI;
        // Lifetime is the explicit duration plus delay. Failing that, it is totalTime plus delay,
        // else delyMax plus timeMax plus delay. For example, alpha 0.3 with delay 0.1, scale 0.5
        // and a 0.2 display delay give 0.1 + 0.5 + 0.2 = 0.8.
        if (pars.duration == 0)
        {
            if (para.totalTime > 0)
            {
                data.lifeTime = para.totalTime + pars.delay;
            }
            else
            {
                data.lifeTime = delyMax + timeMax + pars.delay;
            }
        }else
        {
            data.lifeTime = pars.duration + pars.delay;
        }
        data.effectCase = EffectCase.TweenerAttach;

        data.trans.gameObject.SetActive(data.displayDelyTime == 0);

        data.attractor = null;

        // The configured callback time is shifted by the display delay; without one, the callback
        // waits for the whole lifetime.
        if (para.callbackTime > 0)
        {
            data.callbackTime = para.callbackTime + pars.delay; 
        }else
        {
            data.callbackTime = data.lifeTime;
        }

        m_effectList.Add(data);

        // delyButShow makes both the clone and the original visible at once, despite the display
        // delay.
        if(para.delyButShow)
        {
            data.trans.gameObject.SetActive(true);
            if (attachTrans != null)
            {
                attachTrans.gameObject.SetActive(true);
            }
        }

        return data.trans;
    }

    /// <summary>
    /// Image-mode shortcut: a sprite of the given kind and name plays the named attachment
    /// animation on top of attachTrans.
    /// </summary>
    public void AddTweenerImgAnim(EffectSprite flyCase,string imgName,string attachName, Transform attachTrans,float dely = 0f, Action callback = null)
    {
        AnimParameter para = new AnimParameter();
        para.justImg = true;
        para.spriteAtlast = flyCase;
        para.imgName = imgName;
        para.effectName = attachName;
        para.delay = dely;
        para.callback = callback;
        AddTweenerAnim(para, attachTrans);
    }
}
