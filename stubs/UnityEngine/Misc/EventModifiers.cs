// Stand-in for UnityEngine.EventModifiers (Unity IMGUI): modifier-key flags of an Event, with Unity's values.
using System;

namespace UnityEngine
{
    [Flags]
    public enum EventModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4
    }
}
