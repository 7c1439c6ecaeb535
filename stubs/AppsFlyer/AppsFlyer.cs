// Stand-in for the AppsFlyer SDK (install/event attribution): records each tracked event in Events and prints one line.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> Events = new List<string>();

    public static void trackEvent(string eventName, string eventValue)
    {
        Events.Add(eventName + " " + eventValue);
        Console.WriteLine("AppsFlyer: " + eventName + " " + eventValue);
    }
}
