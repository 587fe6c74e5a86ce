/*
 * The argument-less counterpart of Messenger<T>, with the same add, remove and invoke rules.
 * Handlers are stored as System.Delegate and cast back to Action, and this table is separate from
 * every Messenger<T> table.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public static class Messenger
{
    static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();

    public static void AddListener(string eventType, System.Action handler)
    {
        lock (eventTable)
        {
            if (!eventTable.ContainsKey(eventType))
                eventTable.Add(eventType, null);

            // The stored Delegate has to be cast to Action before + can combine it with the
            // handler; the cast of the initial null also yields null, so the first add stores just
            // the handler.
            eventTable[eventType] = (System.Action)eventTable[eventType] + handler;
        }
    }

    public static void RemoveListener(string eventType, System.Action handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                // The subtraction removes the most recently added copy of the handler; if more
                // copies remain, the entry stays.
                eventTable[eventType] = (System.Action)eventTable[eventType] - handler;
                if (eventTable[eventType] == null)
                    eventTable.Remove(eventType);
            }
        }
    }

    public static void Invoke(string eventType)
    {
        System.Delegate item;
        if (eventTable.TryGetValue(eventType, out item))
        {
            // Only Actions are ever stored here, so the cast cannot fail for entries that were
            // added through AddListener.
            var action = (System.Action)item;
            if (action != null)
                action();
        }
    }
}
