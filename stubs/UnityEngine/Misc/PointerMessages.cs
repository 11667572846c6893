// Stand-in for the part of Unity's input loop that sends the OnMouse* messages (OnMouseDown, OnMouseDrag, OnMouseUp,
// OnMouseEnter, OnMouseOver, OnMouseExit) to the scripts of the object whose 2D collider is under
// the pointer, as seen by Camera.main (Physics2D.GetRayIntersection along Camera.main.ScreenPointToRay). Runs once per
// frame on EngineLoop.BeforeUpdate, before Update as Unity sends them. Hover messages are sent only
// while a mouse is present (InputSimulation.MousePresent).
namespace UnityEngine
{
    internal static class PointerMessages
    {
        private static GameObject s_Hovered;
        private static GameObject s_Pressed;

        internal static void Reset()
        {
            s_Hovered = null;
            s_Pressed = null;
        }

        internal static void Dispatch()
        {
            // Nothing to look for without a mouse, a press or a pending release (e.g. a run with no simulated input).
            if (!InputSimulation.MousePresent && s_Pressed == null && s_Hovered == null &&
                !Input.GetMouseButtonDown(0) && !InputSimulation.IsButtonUp(0))
            {
                return;
            }

            var camera = Camera.main;
            GameObject under = null;
            if (camera != null)
            {
                var hit = Physics2D.GetRayIntersection(camera.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity);
                if (hit.collider != null)
                {
                    under = hit.collider.gameObject;
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                s_Pressed = under;
                Send(s_Pressed, "OnMouseDown");
            }

            if (InputSimulation.IsButtonUp(0))
            {
                if (s_Pressed != null)
                {
                    Send(s_Pressed, "OnMouseUp");
                }

                s_Pressed = null;
            }
            else if (InputSimulation.IsButtonHeld(0) && !Input.GetMouseButtonDown(0) && s_Pressed != null)
            {
                Send(s_Pressed, "OnMouseDrag");
            }

            if (!InputSimulation.MousePresent)
            {
                s_Hovered = null;
                return;
            }

            if (under != s_Hovered)
            {
                Send(s_Hovered, "OnMouseExit");
                s_Hovered = under;
                Send(s_Hovered, "OnMouseEnter");
            }

            Send(s_Hovered, "OnMouseOver");
        }

        /// <summary>The message to every script on the object, as Unity's SendMessage does.</summary>
        internal static void Send(GameObject target, string message, params object[] args)
        {
            if (target == null)
            {
                return;
            }

            foreach (var behaviour in target.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null)
                {
                    Messages.Send(behaviour, message, args);
                }
            }
        }
    }
}
