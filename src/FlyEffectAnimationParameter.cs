using UnityEngine;

/// <summary>
/// A preset flight, kept on the CurvesManager prefab and looked up by curveName (any case):
/// the base move, an optional arc, trailing, tweens while moving and after arrival, the arrival
/// effect, the shadow, a moving object in place of the sprite, and the sound and callback times.
/// </summary>
public class FlyEffectAnimationParameter : MonoBehaviour
{
    public string curveName;
    public float flyDuration;
    public float flyDely;
    public bool useMoving;
    public Vector2 flySize;
    public AnimationCurve movingPos;

    public bool withCurveFly;
    public AnimationCurve curvePos;
    public CurveFlyCase curveFlyCase;
    public Vector3 curvePosTo;

    public GameObject trailing;
    public float trailingDuration;

    public bool useMovingScale;
    public float movingScaleDuration;
    public AnimationCurve movingScale;
    public Vector3 movingScaleFrom;
    public Vector3 movingScaleTo;
    public UITweener.Style movingScaleType;

    public bool useMovingRatation;
    public float movingRotationDuration;
    public AnimationCurve movingRatation;
    public Vector3 movingRotationFrom;
    public Vector3 movingRotationTo;
    public UITweener.Style movingRotationType;

    public bool useMovingAlpha;
    public float movingAlphaDuration;
    public float movingAlphaFrom;
    public float movingAlphaTo;
    public AnimationCurve movingAlpha;
    public UITweener.Style movingAlphaType;

    public bool useFinishedScale;
    public bool useFinishedAlpha;
    public bool useFinishedRotation;
    public AnimationCurve finishedScale;
    public AnimationCurve finishedAlpha;
    public AnimationCurve finishedRotation;
    public Vector3 finishedScaleFrom;
    public Vector3 finishedScaleTo;
    public Vector3 finishedRotationFrom;
    public Vector3 finishedRotationTo;
    public float finishedAlphaFrom;
    public float finishedAlphaTo;
    public float finishedAlphaDuration;
    public float finishedScaleDuration;
    public float finishedRotationDuration;
    public float finishedAlphaDely;
    public float finishedScaleDely;
    public float finishedRotationDely;

    public GameObject arrivedEffect;
    public float arrivedDuration;

    public string shadowImg;
    public Vector2 shadowSize;
    public Vector3 shadowOffSet;

    public bool useMovingObj;
    public GameObject movingObj;

    public float audioTime;
    public string audioName;
    public float callbackTime;
}
