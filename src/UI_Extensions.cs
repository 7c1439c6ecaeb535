using UnityEngine;

/// <summary>
/// Extension methods for the UI objects: typed child lookups and single-axis setters.
/// </summary>
public static class UI_Extensions
{
    /// <summary>
    /// The component T on the descendant with the name, inactive ones included; null if missing.
    /// </summary>
    public static T FindChild<T>(this Transform root, string name)
    {
        return UIToolkits.FindComponent<T>(root, name);
    }

    public static void LocalPositionX(this Component c, float x)
    {
        LocalPositionX(c.gameObject, x);
    }

    public static void LocalPositionX(this GameObject obj, float x)
    {
        Vector3 pos = obj.transform.localPosition;
        pos.x = x;
        obj.transform.localPosition = pos;
    }

    public static void LocalPositionY(this Component c, float y)
    {
        LocalPositionY(c.gameObject, y);
    }

    public static void LocalPositionY(this GameObject obj, float y)
    {
        Vector3 pos = obj.transform.localPosition;
        pos.y = y;
        obj.transform.localPosition = pos;
    }

    public static void LocalScaleX(this Component c, float x)
    {
        Vector3 scale = c.transform.localScale;
        scale.x = x;
        c.transform.localScale = scale;
    }
}
