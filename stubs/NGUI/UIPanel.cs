// Stand-in for NGUI's UIPanel: a group of widgets with its own alpha, depth and clip offset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] float m_alpha = 1f;
    public int depth;
    public Vector2 clipOffset = Vector2.zero;

    public float alpha
    {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp01(value); }
    }
}
