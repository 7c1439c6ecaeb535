// Stand-in for NGUI's UISlider: a 0..1 value shown as the fill of its foreground sprite.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public UIWidget foregroundWidget;
    [SerializeField] float m_value = 1f;

    public float value
    {
        get { return m_value; }
        set
        {
            m_value = Mathf.Clamp01(value);
            UIBasicSprite fill = foregroundWidget as UIBasicSprite;
            if (fill != null) fill.fillAmount = m_value;
        }
    }
}
