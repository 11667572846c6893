// Stand-in for UnityEngine.UI.Toggle (Unity UI): isOn, and onValueChanged(bool) fired when isOn
// changes (SetIsOnWithoutNotify changes it silently). In a ToggleGroup, turning one on turns the
// others off; the last one on cannot be turned off unless the group allows switching off.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool toggleIsOn;
        [SerializeField] private ToggleGroup toggleGroup;
        private ToggleEvent valueChangedEvent = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return valueChangedEvent; }
            set { valueChangedEvent = value; }
        }

        public bool isOn
        {
            get { return toggleIsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        /// <summary>
        /// Joining a group while on turns the group's other toggles off.
        /// </summary>
        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                {
                    toggleGroup.UnregisterToggle(this);
                }
                toggleGroup = value;
                if (toggleGroup != null)
                {
                    toggleGroup.RegisterToggle(this);
                    if (toggleIsOn)
                    {
                        toggleGroup.NotifyToggleOn(this, true);
                    }
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (toggleIsOn == value)
            {
                return;
            }
            if (toggleGroup != null)
            {
                // A toggle copied with its group reference joins the group on first use.
                toggleGroup.RegisterToggle(this);
                if (!value && !toggleGroup.AnyOtherToggleOn(this))
                {
                    return;
                }
            }
            toggleIsOn = value;
            if (value && toggleGroup != null)
            {
                toggleGroup.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback)
            {
                valueChangedEvent.Invoke(value);
            }
        }
    }
}
