// Stand-in for UnityEngine.TouchPhase (Unity input): the phase of a finger touch, with Unity's values.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2
    }
}
