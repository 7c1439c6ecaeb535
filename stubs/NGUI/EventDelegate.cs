// Stand-in for NGUI's EventDelegate: a callback held in a list (button clicks, tween ends).
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null) callback();
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // The live list is walked so that a handler may add to or clear it.
        for (int i = 0; i < list.Count; i++) list[i].Execute();
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        return Add(list, call);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback call)
    {
        EventDelegate del = new EventDelegate(call);
        list.Add(del);
        return del;
    }
}
