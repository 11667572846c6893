// Stand-in for the UnityEngine.Events.UnityAction delegates (Unity): the listener types of UnityEvent
// and UnityEvent<T0>.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
