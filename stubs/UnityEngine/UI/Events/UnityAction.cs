// Stand-in for the UnityEngine.Events.UnityAction delegates (Unity): the listener types of UnityEvent,
// and of SceneManager's events (two arguments).
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
