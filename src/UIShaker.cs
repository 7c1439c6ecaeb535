using UnityEngine;

/// <summary>
/// Shakes the object sideways about where it stands: a swing of amplitude pixels each period
/// seconds, fading out over the duration.
/// </summary>
public class UIShaker : MonoBehaviour
{
    private Vector3 m_origin;
    private float m_duration;
    private float m_period;
    private int m_amplitude;
    private float m_time;

    public void AddAShake(float duration, float period, int amplitude)
    {
        if (m_time < m_duration)
        {
            transform.localPosition = m_origin;
        }
        m_origin = transform.localPosition;
        m_duration = duration;
        m_period = period;
        m_amplitude = amplitude;
        m_time = 0f;
    }

    void Update()
    {
        if (m_time >= m_duration)
        {
            return;
        }
        m_time += Time.deltaTime;
        float offset = m_time >= m_duration ? 0f : m_amplitude * (1f - m_time / m_duration) * System.MathF.Sin(2f * System.MathF.PI * m_time / m_period);
        transform.localPosition = m_origin + new Vector3(offset, 0f, 0f);
    }
}
