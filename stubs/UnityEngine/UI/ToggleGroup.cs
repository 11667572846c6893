// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI): the toggles that joined it; when one turns on
// the others turn off. The last toggle on may not be turned off.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// No allowSwitchOff here, unlike Unity, so the last toggle on stays on.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            toggles.Remove(toggle);
        }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles)
            {
                if (other != toggle && other != null && other.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unity throws for a toggle outside the group; no check here.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle other in toggles.ToArray())
            {
                if (other == toggle || other == null || !other.isOn)
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }
    }
}
