using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps copies of prefabs and loaded resources: a copy freed to the pool is deactivated and
/// handed out again, active, by the next Instantiate of its template.
/// </summary>
public class GameObjectPool
{
    public enum CacheLevel
    {
        NoRelease,
        Cache5min,
    }

    private static GameObjectPool m_instance;

    public static GameObjectPool Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObjectPool();
            }
            return m_instance;
        }
    }

    private Dictionary<string, GameObject> m_resources = new Dictionary<string, GameObject>();
    private Dictionary<GameObject, GameObject> m_templateOf = new Dictionary<GameObject, GameObject>();
    private Dictionary<GameObject, List<GameObject>> m_freeObjects = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>
    /// The resource was loaded by the pool before (and is still there).
    /// </summary>
    public bool IsCacheResource(string path)
    {
        GameObject template;
        return m_resources.TryGetValue(path, out template) && template != null;
    }

    public GameObject InstantiateResource(string path, CacheLevel level)
    {
        if (!IsCacheResource(path))
        {
            m_resources[path] = Resources.Load(path) as GameObject;
        }
        return Instantiate(m_resources[path], level);
    }

    /// <summary>
    /// A free copy of the template from the pool, else a new one that the pool tracks.
    /// </summary>
    public GameObject Instantiate(GameObject template, CacheLevel level)
    {
        List<GameObject> free;
        if (m_freeObjects.TryGetValue(template, out free))
        {
            free.RemoveAll(o => o == null);
            if (free.Count > 0)
            {
                GameObject obj = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                obj.SetActive(true);
                return obj;
            }
        }
        GameObject copy = Object.Instantiate(template);
        m_templateOf[copy] = template;
        return copy;
    }

    public bool IsCacheObject(GameObject obj)
    {
        return m_templateOf.ContainsKey(obj);
    }

    /// <summary>
    /// Deactivates a tracked copy and keeps it for reuse; an object the pool does not know is
    /// destroyed.
    /// </summary>
    public void FreeToPool(GameObject obj)
    {
        GameObject template;
        if (!m_templateOf.TryGetValue(obj, out template))
        {
            Object.Destroy(obj);
            return;
        }
        obj.SetActive(false);
        List<GameObject> free;
        if (!m_freeObjects.TryGetValue(template, out free))
        {
            free = new List<GameObject>();
            m_freeObjects.Add(template, free);
        }
        if (!free.Contains(obj))
        {
            free.Add(obj);
        }
    }

    public void FreeToPool(Transform trans)
    {
        FreeToPool(trans.gameObject);
    }

    /// <summary>
    /// Makes count free copies of the resource under parent.
    /// </summary>
    public void PreLoadResource(string path, Transform parent, int count, CacheLevel level)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = InstantiateResource(path, level);
            obj.transform.parent = parent;
            FreeToPool(obj);
        }
    }
}
