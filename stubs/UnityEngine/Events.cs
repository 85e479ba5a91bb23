/* Stand-in of the Unity engine: UnityAction delegates and UnityEvent with runtime listeners. */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            // Only runtime listeners exist here. Unity also invokes listeners set in the
            // inspector.
            foreach (var listener in _listeners.ToList()) listener();
        }
    }
}
