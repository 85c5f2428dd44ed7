using System;
using System.Collections.Generic;

/// <summary>
/// Named events without arguments, shared by the whole game.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> m_listeners = new Dictionary<string, Action>();

    public static void AddEventListener(string eventName, Action listener)
    {
        Action listeners;
        m_listeners.TryGetValue(eventName, out listeners);
        m_listeners[eventName] = listeners + listener;
    }

    public static void RemoveEventListener(string eventName, Action listener)
    {
        Action listeners;
        if (m_listeners.TryGetValue(eventName, out listeners))
        {
            m_listeners[eventName] = listeners - listener;
        }
    }

    public static void DispatchEvent(string eventName)
    {
        Action listeners;
        if (m_listeners.TryGetValue(eventName, out listeners) && listeners != null)
        {
            listeners();
        }
    }

    /// <summary>
    /// Called before a scene load, so no listener of the old scene is left behind.
    /// </summary>
    public static void Cleanup()
    {
        m_listeners.Clear();
    }
}
