/*
 * A string-keyed event bus with one argument. Each event name holds a multicast Action<T>, and
 * Invoke calls the handlers in the order they subscribed. Each T gets its own static table, so
 * listeners on Messenger<int> and Messenger<string> never share an event, even with the same name.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public static class Messenger<T>
{
    private static Dictionary<string, System.Action<T>> eventTable = new Dictionary<string, System.Action<T>>();

    public static void AddListener(string eventType, System.Action<T> handler)
    {
        lock (eventTable)
        {
            if (!eventTable.ContainsKey(eventType))
                eventTable.Add(eventType, null);

            // Adding a handler to null gives just that handler. Adding the same handler twice
            // registers it twice, so it runs twice per Invoke.
            eventTable[eventType] = eventTable[eventType] + handler;
        }
    }

    public static void RemoveListener(string eventType, System.Action<T> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = eventTable[eventType] - handler;
                // The entry is dropped when its last handler leaves, so the table never keeps null
                // entries. Removing a handler that was never added changes nothing.
                if (eventTable[eventType] == null)
                    eventTable.Remove(eventType);
            }
        }
    }

    public static void Invoke(string eventType, T arg1)
    {
        System.Action<T> action;

        // Invoke takes no lock, and an unknown event name does nothing.
        if (eventTable.TryGetValue(eventType, out action))
        {
            if (action != null)
                action(arg1);
        }
    }
}
