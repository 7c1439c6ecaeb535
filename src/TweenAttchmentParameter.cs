using UnityEngine;

/// <summary>
/// A preset attachment tween, kept on the CurvesManager prefab and looked up by attachName (any
/// case): hiding the original, depth, a particle, and the alpha, position, scale and rotation
/// tweens played on the copy.
/// </summary>
public class TweenAttchmentParameter : MonoBehaviour
{
    public string attachName;
    public bool hideSelfOnPlay;
    public bool delyButShow;
    public int depth;
    public Vector2 spriteSize;

    public GameObject particle;
    public Vector3 particlePos;
    public float particleTime;
    public float totalTime;
    public float callbackTime;

    public bool useAlpha;
    public float alphaDuration;
    public float alphaDely;
    public float alphaFrom;
    public float alphaTo;
    public UITweener.Style alphaType;
    public AnimationCurve alphaCure;

    public bool usePos;
    public bool posReverse;
    public float posDuration;
    public float posDely;
    public UITweener.Style posType;
    public Vector3 posMoveOffset;
    public AnimationCurve posCure;

    public bool useScale;
    public float scaleDuration;
    public float scaleDely;
    public UITweener.Style scaleType;
    public Vector3 scaleFrom;
    public Vector3 scaleTo;
    public AnimationCurve scaleCure;

    public bool useRotation;
    public float rotationDuration;
    public float rotationDely;
    public UITweener.Style rotationType;
    public Vector3 rotationFrom;
    public Vector3 rotationTo;
    public AnimationCurve rotationCure;
}
