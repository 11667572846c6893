// Stand-in for UnityEngine.Event (Unity IMGUI): the GUI event being processed. There is no GUI event loop here
// (OnGUI is never called), so Event.current is always null, as outside OnGUI in Unity.
namespace UnityEngine
{
    public class Event
    {
        public static Event current
        {
            get { return null; }
        }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public EventModifiers modifiers { get; set; }
    }
}
