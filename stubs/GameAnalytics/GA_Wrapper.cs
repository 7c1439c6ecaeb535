// Stand-in for the GameAnalytics SDK's wrapper (analytics service): records each design/resource event in Events and prints one line.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        public static readonly List<string> Events = new List<string>();

        public static void AddDesignEvent(string eventName)
        {
            Record("GA design: " + eventName);
        }

        public static void AddDesignEvent(string eventName, float eventValue)
        {
            Record("GA design: " + eventName + " " + eventValue);
        }

        /// <summary>
        /// Every overload drops the fields dictionary, and events are only kept in Events and
        /// printed, never sent.
        /// </summary>
        public static void AddDesignEvent(string eventName, IDictionary<string, object> fields)
        {
            Record("GA design: " + eventName);
        }

        public static void AddDesignEvent(string eventName, float eventValue, IDictionary<string, object> fields)
        {
            Record("GA design: " + eventName + " " + eventValue);
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId, IDictionary<string, object> fields = null)
        {
            Record("GA resource: " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }

        static void Record(string line)
        {
            Events.Add(line);
            Console.WriteLine(line);
        }
    }
}
