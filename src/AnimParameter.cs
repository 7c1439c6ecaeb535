using System;
using UnityEngine;

/// <summary>
/// The call's values for a preset flight or attachment tween; a zero or null value means the
/// preset's.
/// </summary>
public class AnimParameter
{
    public string effectName;
    public string imgName;
    public string audio;
    public EffectSprite spriteAtlast;
    public Vector3 posFrom;
    public Vector3 posTo;
    public float duration;
    public float delay;
    public Action callback;
    public bool justImg;

    public float scaleDuration;
    public float scaleDely;
    public Vector3 scaleFrom;
    public Vector3 scaleTo;

    public float rotationDuration;
    public float rotationDely;
    public Vector3 rotationFrom;
    public Vector3 rotationTo;

    public float alphaDuration;
    public float alphaDely;
    public float alphaFrom;
    public float alphaTo;

    public float posDuration;
    public float posDely;
}
