// Stand-in for NGUI's UIScrollView: a panel whose content can scroll; ResetPosition scrolls back to the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 m_startPosition;
    Vector2 m_startClipOffset;

    void Awake()
    {
        m_startPosition = transform.localPosition;
        UIPanel panel = Panel();
        if (panel != null) m_startClipOffset = panel.clipOffset;
    }

    UIPanel Panel()
    {
        UIPanel[] panels = GetComponents<UIPanel>();
        return panels.Length > 0 ? panels[0] : null;
    }

    public void ResetPosition()
    {
        transform.localPosition = m_startPosition;
        UIPanel panel = Panel();
        if (panel != null) panel.clipOffset = m_startClipOffset;
    }
}
