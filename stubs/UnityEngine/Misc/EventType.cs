// Stand-in for UnityEngine.EventType (Unity IMGUI): the kinds of Event the stand-in raises (key down and up).
namespace UnityEngine
{
    public enum EventType
    {
        KeyDown = 4,
        KeyUp = 5
    }
}
