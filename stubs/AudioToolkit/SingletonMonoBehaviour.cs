// Stand-in for Audio Toolkit's SingletonMonoBehaviour<T> (one live instance of a scene behaviour): Instance is the one that woke last.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    static T s_instance;

    public static T Instance { get { return s_instance; } }

    protected virtual void Awake()
    {
        s_instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
            s_instance = null;
    }
}
