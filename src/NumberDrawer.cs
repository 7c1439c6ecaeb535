using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a number with one digit sprite (prefix + digit) per place, centred on the object.
/// </summary>
public class NumberDrawer : MonoBehaviour
{
    public string prefix = "Num";
    public float digitWidth = 20f;

    private List<UISprite> m_digits = new List<UISprite>();

    // Shows the number at once, with no counting animation.
    public void SetNumberRapid(int number)
    {
        string text = number.ToString();
        while (m_digits.Count < text.Length)
        {
            GameObject digit = new GameObject("Digit" + m_digits.Count);
            digit.transform.parent = transform;
            digit.transform.localScale = Vector3.one;
            m_digits.Add(digit.AddComponent<UISprite>());
        }
        for (int i = 0; i < m_digits.Count; ++i)
        {
            m_digits[i].gameObject.SetActive(i < text.Length);
            if (i < text.Length)
            {
                m_digits[i].spriteName = prefix + text[i];
                m_digits[i].transform.localPosition = new Vector3((i - (text.Length - 1) / 2f) * digitWidth, 0, 0);
            }
        }
    }
}
