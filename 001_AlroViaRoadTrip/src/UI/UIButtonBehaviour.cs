using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// Base for buttons that handle their own pointer events. Like Selectable, it counts as
    /// interactable only while every CanvasGroup above it allows interaction.
    /// </summary>
    public class UIButtonBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onClickEvent = new UnityEvent();

        /// <summary>
        /// Reused on every check so GetComponents fills an existing list instead of allocating.
        /// </summary>
        private readonly List<CanvasGroup> canvasGroupCache = new List<CanvasGroup>();

        public UnityEvent onClick => onClickEvent;

        /// <summary>
        /// Walks up the hierarchy and stops at a blocking group or at a group that ignores its
        /// parents, the same way UIScrollRect does.
        /// </summary>
        public bool IsInteractable()
        {
            var t = transform;
            while (t != null)
            {
                t.GetComponents(canvasGroupCache);
                var shouldBreak = false;
                for (var i = 0; i < canvasGroupCache.Count; i++)
                {
                    if (!canvasGroupCache[i].interactable)
                    {
                        return false;
                    }

                    if (canvasGroupCache[i].ignoreParentGroups)
                    {
                        shouldBreak = true;
                    }
                }

                if (shouldBreak)
                {
                    break;
                }

                t = t.parent;
            }
            return true;
        }
    }
}
