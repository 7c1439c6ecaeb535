// Stand-in for NGUI's UIWidget: a drawn rectangle with size, depth, colour and alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public Color color = Color.white;
    public int depth;
    [SerializeField] int m_width = 100;
    [SerializeField] int m_height = 100;
    [SerializeField] AspectRatioSource m_keepAspect;
    [SerializeField] float m_aspectRatio = 1f;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public int width
    {
        get { return m_width; }
        set
        {
            // There is no lower bound here: NGUI clamps width to minWidth, at least 2, but this
            // setter stores any value, even 0 or a negative one.
            m_width = value;
            if (m_keepAspect == AspectRatioSource.BasedOnWidth) m_height = Mathf.RoundToInt(value / m_aspectRatio);
        }
    }

    public int height
    {
        get { return m_height; }
        set
        {
            m_height = value;
            if (m_keepAspect == AspectRatioSource.BasedOnHeight) m_width = Mathf.RoundToInt(value * m_aspectRatio);
        }
    }

    public AspectRatioSource keepAspectRatio
    {
        get { return m_keepAspect; }
        set
        {
            m_keepAspect = value;
            if (value != AspectRatioSource.Free && m_height > 0) m_aspectRatio = (float)m_width / m_height;
        }
    }

    // Own alpha times the alpha of every panel above.
    float FinalAlpha
    {
        get
        {
            float a = alpha;
            for (Transform t = transform; t != null; t = t.parent)
            {
                UIPanel[] panels = t.GetComponents<UIPanel>();
                if (panels.Length > 0) a *= panels[0].alpha;
            }
            return a;
        }
    }

    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && FinalAlpha > 0.001f; }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}
