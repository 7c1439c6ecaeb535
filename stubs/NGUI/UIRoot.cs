// Stand-in for NGUI's UIRoot: the top of a UI tree with its height settings. As NGUI's flexible
// scaling does, it scales itself to 2 / height, the screen height kept within the minimum and
// maximum, so one local unit under it is one pixel to an orthographic camera of size 1.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    void Start() { UpdateScale(); }

    void Update() { UpdateScale(); }

    void UpdateScale()
    {
        float size = 2f / Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
        transform.localScale = new Vector3(size, size, size);
    }
}
