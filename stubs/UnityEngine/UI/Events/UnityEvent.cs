// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity): AddListener, RemoveListener (on
// UnityEvent<T0>) and Invoke, which calls every listener in the order added.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in GetListeners())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in GetListeners())
            {
                listener(arg0);
            }
        }
    }
}
