// Stand-in for NGUI's UILabel: a widget that shows text with font size, spacing and effects.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    [SerializeField] string m_text = "";
    public int fontSize = 16;
    public int spacingX;
    public int spacingY;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }
}
