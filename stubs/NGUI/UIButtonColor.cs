// Stand-in for NGUI's UIButtonColor: the state of a button and the tint of its widget for that state.
using UnityEngine;

/// <summary>
/// Tints only Disabled, ignoring instant; NGUI also tints Hover and Pressed and tweens unless
/// instant.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color disabledColor = Color.grey;
    [SerializeField] protected State mState = State.Normal;
    [SerializeField] Color m_defaultColor;
    [SerializeField] bool m_colorKnown;

    protected UIWidget TargetWidget
    {
        get
        {
            UIWidget[] widgets = GetComponents<UIWidget>();
            return widgets.Length > 0 ? widgets[0] : null;
        }
    }

    public virtual void SetState(State state, bool instant)
    {
        UIWidget w = TargetWidget;
        if (w != null)
        {
            if (!m_colorKnown)
            {
                m_defaultColor = w.color;
                m_colorKnown = true;
            }
            w.color = state == State.Disabled ? disabledColor : m_defaultColor;
        }
        mState = state;
    }
}
