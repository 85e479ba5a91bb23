/*
 * Passes argument-less notifications by string key from a broadcaster to every listener added
 * under that key.
 */
using System;
using System.Collections.Generic;

namespace Branovia.PotatoBaron.Library
{
    public static class Messenger
    {
        /// <summary>
        /// Each key maps to one combined delegate. Once its last listener is removed, the entry
        /// holds null, which Broadcast skips.
        /// </summary>
        private static readonly Dictionary<string, Action> _listeners = new Dictionary<string, Action>();

        public static void AddListener(string key, Action listener)
        {
            // For a missing key, listeners comes back null, and combining null with the listener
            // gives just that listener.
            _listeners.TryGetValue(key, out var listeners);
            _listeners[key] = listeners + listener;
        }

        public static void RemoveListener(string key, Action listener)
        {
            // Removing a listener that was never added leaves the delegate unchanged.
            if (_listeners.TryGetValue(key, out var listeners))
                _listeners[key] = listeners - listener;
        }

        public static void Broadcast(string key)
        {
            if (_listeners.TryGetValue(key, out var listeners))
                listeners?.Invoke();
        }
    }
}
