using UnityEngine;

/// <summary>
/// The show and hide effect of a window element. FlyEffectManager removes it from the copies
/// that it animates.
/// </summary>
public class ShowSimpleUIEffect : MonoBehaviour
{
    // Seconds the element takes to grow from nothing to its own scale when it is shown.
    public float duration = 0.3f;

    private Vector3 m_scale;
    private float m_time = -1f;
    private float m_hideTime = -1f;
    private System.Action m_onHidden;

    void Awake()
    {
        m_scale = transform.localScale;
    }

    void OnEnable()
    {
        m_time = 0f;
        transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// At the end of the show the window holding the element is told, by the element's name.
    /// </summary>
    void Update()
    {
        if (m_time < 0f)
        {
            return;
        }
        m_time += Time.unscaledDeltaTime;
        if (m_time < duration)
        {
            transform.localScale = m_scale * (m_time / duration);
            return;
        }
        m_time = -1f;
        transform.localScale = m_scale;
        UIWindow window = UIWindowManager.Singleton.GetWindowOf(transform);
        if (window != null)
        {
            window.OnShowEffectPlayOver(name);
        }
    }

    /// <summary>
    /// The element shrinks to nothing over the duration, is hidden, then onHidden runs.
    /// </summary>
    public void HideEffect(System.Action onHidden)
    {
        m_onHidden = onHidden;
        m_hideTime = 0f;
    }

    void LateUpdate()
    {
        if (m_hideTime < 0f)
        {
            return;
        }
        m_hideTime += Time.unscaledDeltaTime;
        if (m_hideTime < duration)
        {
            transform.localScale = m_scale * (1f - m_hideTime / duration);
            return;
        }
        m_hideTime = -1f;
        gameObject.SetActive(false);
        transform.localScale = m_scale;
        if (m_onHidden != null)
        {
            m_onHidden();
        }
    }
}
