// Stand-in for UnityEngine.Touch (Unity input): one finger on the screen; there never is one (Input.touchCount is 0).
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }
}
