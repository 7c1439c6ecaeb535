/*
 * Holds everything for one flying piece so the manager can step it each frame. The fields fall
 * into groups: the objects it draws (transform, sprite, shadow, particle), its motion (attractor,
 * current speed, start and end points), its timing values, the tweeners that animate position,
 * scale, alpha and rotation, and attached objects such as the trail and the arrival effect. The
 * audio name and the Action callback are data the manager uses at set times.
 */
using System;
using UnityEngine;

/// <summary>
/// One running fly effect of FlyEffectManager: the moving object, its sprites and tweeners, and
/// its timing. Plain data; the manager moves it.
/// </summary>
public class FlyEffectData
{
    public Transform trans;
    public UISprite sprite;
    public UISprite shadow;
    public ParticleSystem particle;
    public string partileName;

    public EffectSprite effectSprite;
    public EffectCase effectCase;
    public FlyAttractor attractor;
    public Vector2 curSpeed;

    public float effectWaitTime;
    public float startTime;
    public float lifeTime;
    public float duration;
    public float displayDelyTime;
    public float audioTime;
    public float callbackTime;
    public float finishedTweenerLifeTime;
    public float flyTweenerLifeTime;
    public float tweenParticleTime;

    public Vector3 start;
    public Vector3 end;
    public string audioName;
    public Action action;

    public TweenPosition posTweener;
    public TweenPosition curvePosTweener;
    public TweenScale scaleTweener;
    public TweenScale shadowScaleTweener;
    public TweenAlpha alphaTweener;
    public TweenRotation rotationTweener;

    public Transform trailing;
    public Transform arrivedEffect;
    public Transform tweenAttachTrans;
    public bool playingTrailing;
    public bool hideSelf;
    public GameObject tweenParticle;
}
