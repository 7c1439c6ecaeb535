using UnityEngine;

/// <summary>
/// Replays the tweens under its object from the beginning each time it is enabled, so a moving
/// object runs its flight again.
/// </summary>
public class ReplayTweener : MonoBehaviour
{
    void OnEnable()
    {
        foreach (UITweener tween in GetComponentsInChildren<UITweener>(true))
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
