/*
 * Keeps one multicast delegate per EventType in a static table shared by every scene. AddListener
 * first has OnListenerAdding check that the new callback's delegate type matches the one stored,
 * then combines them. RemoveListener subtracts a callback, and OnListenerRemoved drops the entry
 * once none remain. Broadcast invokes only when the stored delegate has exactly the requested
 * signature, so listeners live until they are removed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Broadcasts events to the listeners added for them, with up to two arguments. A broadcast with
/// no listener does nothing.
/// </summary>
public static class EventCenter
{
    /// <summary>
    /// An entry is null only briefly, between OnListenerAdding inserting it and the combine that
    /// follows.
    /// </summary>
    private static Dictionary<EventType, Delegate> eventTable = new Dictionary<EventType, Delegate>();

    private static void OnListenerAdding(EventType eventType, Delegate callBack)
    {
        // Inserts a null placeholder so the cast-and-combine in AddListener can read the key.
        if (!eventTable.ContainsKey(eventType))
        {
            eventTable.Add(eventType, null);
        }
        Delegate d = eventTable[eventType];
        // Mixing signatures on one event throws, for example an Action<int> listener added after
        // an Action<string> one.
        if (d != null && d.GetType() != callBack.GetType())
        {
            throw new Exception(string.Format("尝试为事件{0}添加不同类型的委托，当前事件所对应的委托是{1}，要添加的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
        }
    }

    private static void OnListenerRemoved(EventType eventType)
    {
        // Dropping the emptied entry lets a later listener of another signature be added to that
        // event.
        if (eventTable.ContainsKey(eventType) && eventTable[eventType] == null)
        {
            eventTable.Remove(eventType);
        }
    }

    public static void AddListener(EventType eventType, Action callBack)
    {
        OnListenerAdding(eventType, callBack);
        // Casting null to Action gives null, and null + callBack is callBack. Adding the same
        // callback twice makes it run twice.
        eventTable[eventType] = (Action)eventTable[eventType] + callBack;
    }

    public static void AddListener<T>(EventType eventType, Action<T> callBack)
    {
        OnListenerAdding(eventType, callBack);
        eventTable[eventType] = (Action<T>)eventTable[eventType] + callBack;
    }

    public static void AddListener<T, X>(EventType eventType, Action<T, X> callBack)
    {
        OnListenerAdding(eventType, callBack);
        eventTable[eventType] = (Action<T, X>)eventTable[eventType] + callBack;
    }

    public static void RemoveListener(EventType eventType, Action callBack)
    {
        // A missing entry or a different signature does nothing; removing a callback that was
        // never added leaves the delegate unchanged.
        if (eventTable.TryGetValue(eventType, out Delegate d) && d is Action)
        {
            eventTable[eventType] = (Action)d - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T>(EventType eventType, Action<T> callBack)
    {
        if (eventTable.TryGetValue(eventType, out Delegate d) && d is Action<T>)
        {
            eventTable[eventType] = (Action<T>)d - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T, X>(EventType eventType, Action<T, X> callBack)
    {
        if (eventTable.TryGetValue(eventType, out Delegate d) && d is Action<T, X>)
        {
            eventTable[eventType] = (Action<T, X>)d - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void Broadcast(EventType eventType)
    {
        // A broadcast whose type arguments differ from the listeners' silently calls nothing;
        // Action<int> listeners do not hear Broadcast<long>.
        if (eventTable.TryGetValue(eventType, out Delegate d) && d is Action callBack)
        {
            callBack();
        }
    }

    public static void Broadcast<T>(EventType eventType, T arg)
    {
        if (eventTable.TryGetValue(eventType, out Delegate d) && d is Action<T> callBack)
        {
            callBack(arg);
        }
    }

    public static void Broadcast<T, X>(EventType eventType, T arg1, X arg2)
    {
        if (eventTable.TryGetValue(eventType, out Delegate d) && d is Action<T, X> callBack)
        {
            callBack(arg1, arg2);
        }
    }
}
