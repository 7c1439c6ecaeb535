/*
 * Keeps one local position per skin and applies the one for the current skin whenever the object
 * is enabled. In the editor, the first enable copies the current x and y into all three slots so
 * they can be tuned. At play time, the slot whose name matches the current skin is applied, with z
 * forced to 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkinOffset : MonoBehaviour
{
    private bool bInited = false;
    public string[] SkinsName = new string[3];
    public float[] xOffSet = new float[3];
    public float[] yOffSet = new float[3];

    // Use this for initialization
    void Start ()
    {
        SkinsName[0] = "CookieCrush";
        SkinsName[1] = "CandyWorld";
        SkinsName[2] = "CookieBlast";
        SkinsName[2] = "FishCrush";
    }

    void OnEnable()
    {
        // The capture branch runs only outside play mode and only before bInited is set. In play
        // mode the else branch always runs.
        if (!bInited && !Application.isPlaying)
        {
            for (int i = 0; i < 3; ++i)
            {
                this.xOffSet[i] = this.transform.localPosition.x;
                this.yOffSet[i] = this.transform.localPosition.y;
            }

            this.bInited = true;
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                // Skins are matched by comparing the enum's string name. If no name matches, the
                // position is left as it was.
                if (SkinsName[i] == GameEnviroment.Instance.CurSkin.ToString())
                {
                    this.transform.localPosition = new Vector3(xOffSet[i], yOffSet[i], 0.0f);
                }
            }
        }

        
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
