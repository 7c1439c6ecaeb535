// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object (else the first widget below).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float a = from * (1f - factor) + to * factor;
        UIWidget[] widgets = GetComponents<UIWidget>();
        UIPanel[] panels = GetComponents<UIPanel>();
        if (widgets.Length > 0) widgets[0].alpha = a;
        else if (panels.Length > 0) panels[0].alpha = a;
        else
        {
            UIWidget[] below = GetComponentsInChildren<UIWidget>(true);
            if (below.Length > 0) below[0].alpha = a;
        }
    }
}
