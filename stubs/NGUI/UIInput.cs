// Stand-in for NGUI's UIInput: a text field whose value is shown in its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] string m_value = "";

    void Awake()
    {
        if (label == null)
        {
            UILabel[] labels = GetComponentsInChildren<UILabel>(true);
            if (labels.Length > 0) label = labels[0];
        }
    }

    public string value
    {
        get { return m_value; }
        set
        {
            m_value = value ?? "";
            if (label != null) label.text = m_value;
        }
    }
}
