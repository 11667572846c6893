// Stand-in for UnityEngine.Events.UnityEventBase (Unity): the ordered list of runtime listeners that
// UnityEvent and UnityEvent<T0> share. Listeners run in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        // Removes every listener equal to the call (the same method on the same target).
        internal void RemoveDelegate(Delegate call)
        {
            listeners.RemoveAll(listener => listener.Equals(call));
        }

        internal void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        /// <summary>
        /// A copy taken before the calls, so listeners added or removed by a listener take effect
        /// from the next Invoke on.
        /// </summary>
        internal Delegate[] GetListeners()
        {
            return listeners.ToArray();
        }
    }
}
