using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helpers for the UI object trees: finding children and components by name, binding clicks,
/// copying objects and screen positions. The Transform forms are also extension methods.
/// </summary>
public static class UIToolkits
{
    /// <summary>
    /// The descendant of root with the name (inactive ones too), or the child at a path "A/B".
    /// </summary>
    public static Transform FindChild(Transform root, string name)
    {
        if (name.Contains("/"))
        {
            return root.Find(name);
        }
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            foreach (Transform child in t)
            {
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        // A blank placeholder makes the child that it lacks; other objects answer null.
        return root.Find(name);
    }

    /// <summary>
    /// The component T on the descendant with the name; null when either is missing.
    /// </summary>
    public static T FindComponent<T>(this Transform root, string name)
    {
        Transform child = FindChild(root, name);
        if (child == null)
        {
            return default(T);
        }
        return child.GetComponent<T>();
    }

    public static T FindComponent<T>(this Transform root)
    {
        return root.GetComponentInChildren<T>(true);
    }

    /// <summary>
    /// Fills the list with every T of the tree under root, root included.
    /// </summary>
    public static void FindComponents<T>(this Transform root, List<T> list)
    {
        list.Clear();
        list.AddRange(root.GetComponentsInChildren<T>(true));
    }

    /// <summary>
    /// The action runs when the object's button is clicked; the button is added when missing.
    /// A registration replaces the handler registered before from the same place (a refresh
    /// registering a row's button again), while handlers from other places stay.
    /// </summary>
    public static void AddChildComponentMouseClick(GameObject obj, EventDelegate.Callback callback)
    {
        UIButton button = obj.GetComponent<UIButton>();
        if (button == null)
        {
            button = obj.AddComponent<UIButton>();
        }
        button.onClick.RemoveAll(d => d.callback.Method == callback.Method);
        EventDelegate.Add(button.onClick, callback);
    }

    public static void AddChildComponentMouseClick(this Transform root, string name, EventDelegate.Callback callback)
    {
        AddChildComponentMouseClick(FindChild(root, name).gameObject, callback);
    }

    public static void SetActive(Transform trans, bool active)
    {
        if (trans != null)
        {
            trans.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// A copy of the object beside it: same parent, local position, rotation and scale.
    /// </summary>
    public static GameObject Instantiate(GameObject obj)
    {
        GameObject copy = Object.Instantiate(obj);
        copy.transform.parent = obj.transform.parent;
        copy.transform.localPosition = obj.transform.localPosition;
        copy.transform.localRotation = obj.transform.localRotation;
        copy.transform.localScale = obj.transform.localScale;
        return copy;
    }

    /// <summary>
    /// The object's position on the screen of the camera, in pixels.
    /// </summary>
    public static Vector2 GetUIObjectScreenPos(Transform trans, Camera camera)
    {
        return camera.WorldToScreenPoint(trans.position);
    }
}
