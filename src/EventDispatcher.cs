/*
 * Keeps one static table from event type strings to listener lists, which any code can add to,
 * remove from or dispatch on; Dispatch calls the listeners of the event's type in the order they
 * were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// An event named by its type string.
/// </summary>
public class EventObject
{
    public string type;

    public EventObject(string type)
    {
        this.type = type;
    }
}

/// <summary>
/// Calls the listeners added for an event's type.
/// </summary>
public static class EventDispatcher
{
    private static Dictionary<string, List<Action<EventObject>>> mListeners = new Dictionary<string, List<Action<EventObject>>>();

    public static void AddEventListener(string type, Action<EventObject> listener)
    {
        if (!mListeners.ContainsKey(type))
        {
            mListeners[type] = new List<Action<EventObject>>();
        }
        // Duplicates are kept, so a listener added twice runs twice per dispatch; each Remove
        // drops one occurrence.
        mListeners[type].Add(listener);
    }

    public static void RemoveEventListener(string type, Action<EventObject> listener)
    {
        if (mListeners.ContainsKey(type))
        {
            mListeners[type].Remove(listener);
        }
    }

    public static void Dispatch(EventObject e)
    {
        if (mListeners.ContainsKey(e.type))
        {
            // The loop runs over a copy, so a listener may add or remove listeners during the
            // dispatch; those changes apply from the next Dispatch.
            foreach (Action<EventObject> listener in mListeners[e.type].ToArray())
            {
                listener(e);
            }
        }
    }
}
