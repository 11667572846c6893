// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): the selected GameObject. An
// EventSystem becomes `current` when it is enabled (the first enabled one wins, as in Unity) and
// stops being it when disabled; with none enabled, `current` is null. No input is processed.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        private GameObject selected;

        static EventSystem()
        {
            EngineLoop.Resetting += () => enabledSystems.Clear();
        }

        public static EventSystem current
        {
            get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        private void OnEnable()
        {
            if (!enabledSystems.Contains(this))
            {
                enabledSystems.Add(this);
            }
        }

        private void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }
}
