// Stand-in for the Unity engine (not on this machine): UnityEvent, a list of listeners that Invoke
// calls in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>The base of the events; a saved scene fills every such field with a new event.</summary>
    public abstract class UnityEventBase { }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in _listeners.ToArray()) call(arg0); }
    }
}
