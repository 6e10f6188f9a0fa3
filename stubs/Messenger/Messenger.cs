// Stands in for the Messenger event hub that the scripts broadcast through: named events with
// listeners (no arguments; the app's Callback delegates live in src/Callback.cs, which this
// assembly cannot see, so listeners are plain Actions; method groups convert to either).
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Action> listeners = new Dictionary<string, Action>();

    // Engine.Reset drops every object, and with them their listeners.
    static Messenger() { UnityEngine.Engine.Resetting += listeners.Clear; }

    public static void AddListener(string eventType, Action handler)
    {
        listeners.TryGetValue(eventType, out var had);
        listeners[eventType] = had + handler;
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        if (listeners.TryGetValue(eventType, out var had))
            listeners[eventType] = had - handler;
    }

    public static void Broadcast(string eventType)
    {
        if (listeners.TryGetValue(eventType, out var handlers))
            handlers?.Invoke();
    }
}
