// Stand-in for the Advanced C# Messenger script (global namespace): named events, shared by every
// Messenger class. A broadcast reaches every listener added under its name; with REQUIRE_LISTENER
// (the default) and no listener it throws.
using System;
using System.Collections.Generic;

static class MessengerInternal
{
    public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Delegate handler)
    {
        Delegate old;
        eventTable.TryGetValue(eventType, out old);
        eventTable[eventType] = Delegate.Combine(old, handler);
    }

    /// <summary>
    /// Removing a handler for an unknown event, or one never added, does nothing in this stub,
    /// while the Advanced C# Messenger throws a ListenerException there.
    /// </summary>
    public static void RemoveListener(string eventType, Delegate handler)
    {
        Delegate old;
        if (eventTable.TryGetValue(eventType, out old))
        {
            Delegate rest = Delegate.Remove(old, handler);
            if (rest == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = rest;
            }
        }
    }

    public static T GetListeners<T>(string eventType, MessengerMode mode) where T : Delegate
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        if (d == null && mode == MessengerMode.REQUIRE_LISTENER)
        {
            throw new InvalidOperationException("Broadcasting message \"" + eventType + "\" but no listener found.");
        }
        // Failures here throw InvalidOperationException, or InvalidCastException for a listener of
        // other parameter types, where the real script throws its BroadcastException for both.
        return (T)d;
    }
}

public static class Messenger
{
    public static void AddListener(string eventType, Action handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        Action callback = MessengerInternal.GetListeners<Action>(eventType, mode);
        if (callback != null)
        {
            callback();
        }
    }
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        Action<T> callback = MessengerInternal.GetListeners<Action<T>>(eventType, mode);
        if (callback != null)
        {
            callback(arg1);
        }
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        Action<T, U> callback = MessengerInternal.GetListeners<Action<T, U>>(eventType, mode);
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }
}
