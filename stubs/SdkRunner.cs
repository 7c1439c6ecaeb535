// Stand-in helper for the SDK stand-ins (no SDK of its own): runs an SDK's answer at the next frame, as a device SDK answers
// later, from the Update of a hidden runner object (made again after the world is reset).
using System;
using System.Collections.Generic;
using UnityEngine;

class SdkRunner : MonoBehaviour
{
    static SdkRunner s_runner;
    static readonly List<KeyValuePair<int, Action>> s_due = new List<KeyValuePair<int, Action>>();

    internal static void NextFrame(Action answer)
    {
        if (s_runner == null)
        {
            s_due.Clear();
            GameObject go = new GameObject("SdkRunner");
            DontDestroyOnLoad(go);
            s_runner = go.AddComponent<SdkRunner>();
        }
        s_due.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    void Update()
    {
        foreach (KeyValuePair<int, Action> d in s_due.ToArray())
            if (d.Key < Time.frameCount)
            {
                s_due.Remove(d);
                d.Value();
            }
    }
}
