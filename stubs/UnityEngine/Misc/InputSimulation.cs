// Stand-in-only (no Unity counterpart): the input device of the Unity stand-in. Tests and the host move the
// pointer and press and release mouse buttons here; Input and the OnMouse* messages read it. A press or
// release takes effect in the next frame (the next EngineLoop.Step). Tests also put fingers on the screen here
// (Touches), which Input.touchCount and Input.GetTouch give as set until changed; they send no OnMouse* messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class InputSimulation
    {
        internal struct ButtonState
        {
            // Frame in which the button last went down / up (int.MinValue: never).
            public int DownFrame;
            public int UpFrame;
        }

        internal static Vector3 s_MousePosition;
        private static readonly Dictionary<int, ButtonState> s_Buttons = new Dictionary<int, ButtonState>();
        private static Touch[] s_Touches = new Touch[0];

        static InputSimulation()
        {
            EngineLoop.Resetting += Reset;
            EngineLoop.BeforeUpdate += PointerMessages.Dispatch;
        }

        /// <summary>
        /// Whether a mouse is attached (Input.mousePresent). False until set, or until MousePosition is set.
        /// The hover messages (OnMouseEnter / OnMouseOver / OnMouseExit) are sent only while it is true.
        /// </summary>
        public static bool MousePresent { get; set; }

        /// <summary>The pointer in screen pixels; setting it also makes a mouse present.</summary>
        public static Vector3 MousePosition
        {
            get { return s_MousePosition; }
            set
            {
                s_MousePosition = new Vector3(value.x, value.y, 0f);
                MousePresent = true;
            }
        }

        /// <summary>
        /// The fingers on the screen until set again, each with the position, deltaPosition and phase the caller
        /// gives it (null: none).
        /// </summary>
        public static Touch[] Touches
        {
            get { return s_Touches; }
            set { s_Touches = value ?? new Touch[0]; }
        }

        /// <summary>The button (0 left, 1 right, 2 middle) goes down in the next frame and stays down until released.</summary>
        public static void PressMouseButton(int button)
        {
            var state = GetButton(button);
            state.DownFrame = Time.frameCount + 1;
            s_Buttons[button] = state;
        }

        /// <summary>The button goes up in the next frame.</summary>
        public static void ReleaseMouseButton(int button)
        {
            var state = GetButton(button);
            state.UpFrame = Time.frameCount + 1;
            s_Buttons[button] = state;
        }

        /// <summary>No pointer, buttons, fingers or mouse; also done by EngineLoop.Reset().</summary>
        public static void Reset()
        {
            s_MousePosition = Vector3.zero;
            MousePresent = false;
            s_Buttons.Clear();
            s_Touches = new Touch[0];
            PointerMessages.Reset();
        }

        internal static ButtonState GetButton(int button)
        {
            ButtonState state;
            if (!s_Buttons.TryGetValue(button, out state))
            {
                state = new ButtonState { DownFrame = int.MinValue, UpFrame = int.MinValue };
            }

            return state;
        }

        /// <summary>Down in the current frame and not yet released.</summary>
        internal static bool IsButtonHeld(int button)
        {
            var state = GetButton(button);
            var frame = Time.frameCount;
            if (state.DownFrame > frame)
            {
                return false;
            }

            return !(state.UpFrame >= state.DownFrame && state.UpFrame <= frame);
        }

        internal static bool IsButtonUp(int button)
        {
            return GetButton(button).UpFrame == Time.frameCount;
        }
    }
}
