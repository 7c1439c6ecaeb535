using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game clock (stops when the time scale is 0), the system clock, and calls delayed by
/// seconds of the system clock, run by the application's loop.
/// </summary>
public static class Timer
{
    private class DelayFunc
    {
        public float time;
        public Action func;
    }

    private static List<DelayFunc> m_delayFuncs = new List<DelayFunc>();

    public static float GetGameTimeSinceStartUp()
    {
        return Time.time;
    }

    public static float GetSysTimeSinceStartUp()
    {
        return Time.realtimeSinceStartup;
    }

    public static void AddDelayFunc(float delay, Action func)
    {
        m_delayFuncs.Add(new DelayFunc { time = GetSysTimeSinceStartUp() + delay, func = func });
    }

    /// <summary>
    /// Runs the calls that are due, in the order they were added.
    /// </summary>
    public static void Update()
    {
        float now = GetSysTimeSinceStartUp();
        List<DelayFunc> due = m_delayFuncs.FindAll(d => d.time <= now);
        m_delayFuncs.RemoveAll(d => d.time <= now);
        foreach (DelayFunc d in due)
        {
            d.func();
        }
    }
}
