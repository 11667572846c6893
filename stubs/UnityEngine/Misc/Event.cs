// Stand-in for UnityEngine.Event (Unity IMGUI): the GUI event being processed. Event.current is set only while
// InputSimulation delivers a key event to the OnGUI methods; otherwise it is null, as outside OnGUI in Unity.
namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public EventModifiers modifiers { get; set; }
    }
}
