// Stand-in for UnityEngine.EventType (Unity IMGUI): the kind of an Event (only KeyDown, which the game checks for).
namespace UnityEngine
{
    public enum EventType
    {
        KeyDown = 4
    }
}
