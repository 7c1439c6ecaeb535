// Stand-in for NGUI's UIBasicSprite: the part of a sprite or texture that flips and fills.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip = Flip.Nothing;
    [SerializeField] float m_fillAmount = 1f;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }
}
