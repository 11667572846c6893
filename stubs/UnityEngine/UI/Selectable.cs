// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of Button, Toggle and Slider.
// interactable is kept; IsInteractable() is also false under an enabled CanvasGroup that is not
// interactable (up to the first group with ignoreParentGroups), as in Unity. Turning interactable off
// drops the EventSystem selection when this object holds it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool selectableInteractable = true;
        private readonly List<CanvasGroup> canvasGroups = new List<CanvasGroup>();

        public bool interactable
        {
            get { return selectableInteractable; }
            set
            {
                if (selectableInteractable == value)
                {
                    return;
                }
                selectableInteractable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        public virtual bool IsInteractable()
        {
            return selectableInteractable && GroupsAllowInteraction();
        }

        private bool GroupsAllowInteraction()
        {
            Transform current = transform;
            while (current != null)
            {
                current.GetComponents(canvasGroups);
                bool ignoreParents = false;
                foreach (CanvasGroup group in canvasGroups)
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        ignoreParents = true;
                    }
                }
                if (ignoreParents)
                {
                    break;
                }
                current = current.parent;
            }
            return true;
        }
    }
}
