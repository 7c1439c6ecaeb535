// Stand-in for NGUI's UIButton: runs its onClick list when the "OnClick" message arrives and it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool pixelSnap;
    [SerializeField] bool m_clickable = true;
    [SerializeField] string m_normalSprite;

    // A disabled button (component off, or isEnabled set false) takes no clicks.
    public bool isEnabled
    {
        // A flag stands in for the collider here: NGUI's button reads isEnabled from its Collider,
        // and this one never looks at colliders.
        get { return enabled && m_clickable; }
        set
        {
            m_clickable = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get
        {
            if (m_normalSprite != null) return m_normalSprite;
            UISprite s = TargetWidget as UISprite;
            return s != null ? s.spriteName : null;
        }
        set
        {
            m_normalSprite = value;
            UISprite s = TargetWidget as UISprite;
            if (s != null && mState == State.Normal) s.spriteName = value;
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        UISprite s = TargetWidget as UISprite;
        if (s != null && state == State.Normal && m_normalSprite != null) s.spriteName = m_normalSprite;
    }

    void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = prev;
        }
    }
}
