// Stand-in-only (no Unity counterpart): the input device of the Unity stand-in. Tests and the host move the
// pointer, press and release mouse buttons, put fingers on the screen and type keys here; Input, Event and the
// OnMouse* messages read it. A press or release takes effect in the next frame (the next EngineLoop.Step).
using System;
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
        internal static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly Dictionary<int, ButtonState> s_Buttons = new Dictionary<int, ButtonState>();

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

        /// <summary>Adds a finger to the screen (Input.touchCount / GetTouch); it stays, as given, until cleared.</summary>
        public static void AddTouch(Touch touch)
        {
            s_Touches.Add(touch);
        }

        /// <summary>Replaces the fingers on the screen, in this order.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            if (touches != null)
            {
                s_Touches.AddRange(touches);
            }
        }

        public static void ClearTouches()
        {
            s_Touches.Clear();
        }

        /// <summary>
        /// Types a key at once: a KeyDown then a KeyUp Event (with these modifiers) is made Event.current and handed to
        /// OnGUI of every enabled behaviour on an active object, as Unity's GUI event loop does.
        /// </summary>
        public static void SendKey(KeyCode keyCode, EventModifiers modifiers = EventModifiers.None)
        {
            SendGuiEvent(new Event { type = EventType.KeyDown, keyCode = keyCode, modifiers = modifiers });
            SendGuiEvent(new Event { type = EventType.KeyUp, keyCode = keyCode, modifiers = modifiers });
        }

        /// <summary>No pointer, buttons, touches or mouse; also done by EngineLoop.Reset().</summary>
        public static void Reset()
        {
            s_MousePosition = Vector3.zero;
            MousePresent = false;
            s_Touches.Clear();
            s_Buttons.Clear();
            Event.current = null;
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

        private static void SendGuiEvent(Event guiEvent)
        {
            var previous = Event.current;
            Event.current = guiEvent;
            try
            {
                foreach (var component in Engine.ComponentsSnapshot())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.isActiveAndEnabled)
                    {
                        Messages.Send(behaviour, "OnGUI");
                    }
                }
            }
            finally
            {
                Event.current = previous;
            }
        }
    }
}
