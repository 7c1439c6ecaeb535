// Stand-in for NGUI's UITweener: moves a factor 0..1 over `duration` each frame and applies it through OnUpdate.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float m_factor;
    bool m_forward = true;
    bool m_started;
    float m_waited;

    public Direction direction
    {
        get { return m_forward ? Direction.Forward : Direction.Reverse; }
        set { m_forward = value == Direction.Toggle ? !m_forward : value == Direction.Forward; }
    }

    public void AddOnFinished(EventDelegate.Callback call)
    {
        EventDelegate.Add(onFinished, call);
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        m_forward = forward;
        if (!enabled)
        {
            m_started = false;
            enabled = true;
        }
    }

    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = m_forward ? 0f : 1f;
        Sample(m_factor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        // The curve is applied straight to the clamped factor, while NGUI's tweener also runs the
        // factor through its easing method, which this one lacks.
        float f = animationCurve != null ? animationCurve.Evaluate(Mathf.Clamp01(factor)) : Mathf.Clamp01(factor);
        OnUpdate(f, isFinished);
    }

    /// <summary>
    /// This is an empty virtual here, whereas in NGUI it is abstract, so this base tweener animates
    /// nothing itself.
    /// </summary>
    protected virtual void OnUpdate(float factor, bool isFinished) { }

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!m_started)
        {
            m_started = true;
            m_waited = 0f;
        }
        if (m_waited < delay)
        {
            m_waited += dt;
            if (m_waited < delay) return;
            dt = m_waited - delay;
        }
        float step = duration > 0f ? dt / duration : 1f;
        m_factor += m_forward ? step : -step;
        if (style == Style.Loop)
        {
            if (m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
            else if (m_factor < 0f) m_factor += Mathf.Ceil(-m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f) { m_factor = 2f - m_factor; m_forward = false; }
            else if (m_factor < 0f) { m_factor = -m_factor; m_forward = true; }
        }
        // Float sums of 1/30 s steps can land a hair short of a whole second.
        const float eps = 1e-5f;
        if (style == Style.Once && (m_forward ? m_factor >= 1f - eps : m_factor <= eps))
        {
            m_factor = m_forward ? 1f : 0f;
            Sample(m_factor, true);
            enabled = false;
            UITweener prev = current;
            current = this;
            try
            {
                EventDelegate.Execute(onFinished);
            }
            finally
            {
                current = prev;
            }
            return;
        }
        Sample(m_factor, false);
    }
}
