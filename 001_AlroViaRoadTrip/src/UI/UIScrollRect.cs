using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// A ScrollRect that can be switched off by its own flag or by any CanvasGroup above it, the
    /// same way Selectable treats groups.
    /// </summary>
    public class UIScrollRect : ScrollRect
    {
        public bool interactable
        {
            get { return isInteractable; }
            set
            {
                isInteractable = value;
                // Clears selection only when this object holds it, so a disabled view does not
                // keep keyboard or gamepad focus.
                if (!isInteractable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                // Empty hook, kept so both setters and group changes share one place to react.
                OnSetProperty();
            }
        }

        /// <summary>
        /// Reused on every group change so GetComponents fills an existing list instead of
        /// allocating.
        /// </summary>
        private readonly List<CanvasGroup> canvasGroupCache = new List<CanvasGroup>();

        private void OnSetProperty()
        {
        }

        [SerializeField] private bool isInteractable = true;

        /// <summary>
        /// Cached result of the last hierarchy walk; starts true so a view with no groups is
        /// interactable.
        /// </summary>
        private bool groupsAllowInteraction = true;

        private bool IsInteractable()
        {
            return groupsAllowInteraction && isInteractable;
        }

        /// <summary>
        /// Returning false here makes the ScrollRect ignore drag and scroll input while not
        /// interactable.
        /// </summary>
        public override bool IsActive()
        {
            return base.IsActive() && IsInteractable();
        }

        protected override void OnCanvasGroupChanged()
        {
            // Figure out if parent groups allow interaction
            // If no interaction is alloweded then we don't need
            // to check futher up the hierarchy.
            bool groupAllowInteraction = true;
            Transform t = transform;
            while (t != null)
            {
                // A single object may carry several CanvasGroups; all of them are checked before
                // moving up.
                t.GetComponents(canvasGroupCache);
                bool shouldBreak = false;
                for (var i = 0; i < canvasGroupCache.Count; i++)
                {
                    // if the parent group does not allow interaction
                    // we need to explicitly set groupsAllowInteraction to false
                    // (a disabled group has no effect)
                    if (canvasGroupCache[i].enabled && !canvasGroupCache[i].interactable)
                    {
                        groupAllowInteraction = false;
                        shouldBreak = true;
                    }

                    // if this is a 'fresh' group, then break
                    // as we should not consider parents
                    if (canvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }
                // Stops at the first blocking group or at a group with ignoreParentGroups, so
                // ancestors above it never count.
                if (shouldBreak)
                    break;

                t = t.parent;
            }

            groupsAllowInteraction = groupAllowInteraction;

            OnSetProperty();
        }
    }
}
