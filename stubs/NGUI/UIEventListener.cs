// Stand-in for NGUI's UIEventListener: hands the touch messages of its object to delegates.
using UnityEngine;

/// <summary>
/// Forwards click, press, drag and drop to delegates; NGUI's real class also handles hover, select
/// and key.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener[] found = go.GetComponents<UIEventListener>();
        return found.Length > 0 ? found[0] : go.AddComponent<UIEventListener>();
    }

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
}
