// Stand-in for UnityEngine.Input (Unity input manager): there is no device, so nothing is pressed or touched and
// the pointer stays at (0, 0) unless a caller presses, touches or moves it through InputSimulation (stand-in only).
// Button presses count per frame (Time.frameCount), as in Unity: GetMouseButtonDown is true only in the frame the
// press took effect.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>The pointer in screen pixels (z = 0).</summary>
        public static Vector3 mousePosition
        {
            get { return InputSimulation.s_MousePosition; }
        }

        public static bool mousePresent
        {
            get { return InputSimulation.MousePresent; }
        }

        /// <summary>The fingers on the screen, as InputSimulation.Touches holds them (none unless set).</summary>
        public static int touchCount
        {
            get { return InputSimulation.Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= InputSimulation.Touches.Length)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }

            return InputSimulation.Touches[index];
        }

        /// <summary>True during the frame in which the button went down.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return InputSimulation.GetButton(button).DownFrame == Time.frameCount;
        }
    }
}
