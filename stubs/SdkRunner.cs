// Stand-in helper for the SDK stand-ins (no SDK of its own): runs an SDK's answer at the next frame, or after some seconds of
// game time, as a device SDK answers later, from the Update of a hidden runner object (made again after the world is reset).
using System;
using System.Collections.Generic;
using UnityEngine;

class SdkRunner : MonoBehaviour
{
    static SdkRunner s_runner;
    static readonly List<KeyValuePair<double, Action>> s_due = new List<KeyValuePair<double, Action>>();

    internal static void NextFrame(Action answer)
    {
        After(0f, answer);
    }

    internal static void After(float seconds, Action answer)
    {
        if (s_runner == null)
        {
            s_due.Clear();
            GameObject go = new GameObject("SdkRunner");
            DontDestroyOnLoad(go);
            s_runner = go.AddComponent<SdkRunner>();
        }
        s_due.Add(new KeyValuePair<double, Action>(Time.s_real + seconds, answer));
    }

    void Update()
    {
        foreach (KeyValuePair<double, Action> d in s_due.ToArray())
            if (d.Key < Time.s_real - 1e-6)
            {
                s_due.Remove(d);
                d.Value();
            }
    }
}
