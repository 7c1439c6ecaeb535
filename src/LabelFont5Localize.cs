/*
 * When the language is Thai, this sets the attached label's line spacing to 12 once at start.
 */
using UnityEngine;

public class LabelFont5Localize : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        if (GameEnviroment.Instance.CurLanguage == Language.Thailand)
        {
            UILabel tmpLabel = GetComponent<UILabel>();
            tmpLabel.spacingY = 12;
        }
	}
}
