using UnityEngine;

/// <summary>
/// Tweens the value of the slider on its object.
/// </summary>
public class TweenSlider : UITweener
{
    public float from;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        GetComponent<UISlider>().value = from * (1f - factor) + to * factor;
    }

    /// <summary>
    /// Plays the slider's value from "from" to "to" over the duration.
    /// </summary>
    public static TweenSlider Begin(UISlider slider, float duration, float from, float to)
    {
        TweenSlider tween = slider.GetComponent<TweenSlider>();
        if (tween == null)
        {
            tween = slider.gameObject.AddComponent<TweenSlider>();
        }
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        tween.direction = AnimationOrTween.Direction.Forward;
        tween.ResetToBeginning();
        tween.PlayForward();
        return tween;
    }
}
