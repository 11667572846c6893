// Stand-in for UnityEngine.UI.Button (Unity UI): a Selectable with its onClick event. Nothing clicks
// it by itself; whoever plays the input invokes onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clickedEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clickedEvent; }
            set { clickedEvent = value; }
        }
    }
}
