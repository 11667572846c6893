// Stand-in for UnityEngine.Touch (Unity input): one finger on the screen, as Input.GetTouch gives it; there is none
// unless InputSimulation.Touches (stand-in only) holds it.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }
}
