// Stand-in for Unity Analytics' AnalyticsEvent (UnityEngine.Analytics): records each custom event in Events and prints one line.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class AnalyticsEvent
    {
        public static readonly List<string> Events = new List<string>();

        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Events.Add(customEventName);
            Console.WriteLine("Analytics: " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
