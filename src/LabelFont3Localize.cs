/*
 * When the game language is Thai, this restyles the attached label once at start. It applies an
 * outline, a fixed font size and letter spacing, a set outline color and a top-to-bottom gradient,
 * and moves the label down.
 */
using UnityEngine;

public class LabelFont3Localize : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        if (GameEnviroment.Instance.CurLanguage == Language.Thailand)
        {
            UILabel tmpLabel = GetComponent<UILabel>();

            tmpLabel.effectStyle = UILabel.Effect.Outline;
            tmpLabel.fontSize = 42;
            tmpLabel.spacingX = 0;
            // Moves the label 8 units down in its parent's space and keeps x and z. Start runs
            // once, so the shift is applied only once.
            tmpLabel.transform.localPosition = new Vector3(tmpLabel.transform.localPosition.x, tmpLabel.transform.localPosition.y - 8, tmpLabel.transform.localPosition.z);

            tmpLabel.effectColor = new Color(0.2f, 0.149f, 0.07f);
            tmpLabel.gradientTop = new Color(1f, 1f, 1f);
            tmpLabel.gradientBottom = new Color(0.854f, 0.66f, 0.27f);
            tmpLabel.applyGradient = true;
        }
	}
}
