/*
 * Base for UI components that drive a CanvasGroup on the same GameObject and scale against a 2560
 * x 1600 layout.
 */
using UnityEngine;

namespace AlroVia.GameKit.UI
{
    public class CanvasGroupBehaviour : UIBehaviour
    {
        /// <summary>
        /// Filled by Reset in the editor, or by Awake at run time if still empty.
        /// </summary>
        [SerializeField, HideInInspector] protected CanvasGroup canvasGroup;

        public bool IsInteractable
        {
            get => canvasGroup != null && canvasGroup.interactable;
            set
            {
                if (canvasGroup == null || canvasGroup.interactable == value) return;
                canvasGroup.interactable = value;
            }
        }

        /// <summary>
        /// Subclasses add their start-up work in PostAwake, which runs after the group lookup.
        /// </summary>
        public void Awake()
        {
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            PostAwake();
        }

        protected virtual void PostAwake()
        {
        }

        public void Reset()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        protected float CalcScale()
        {
            // A height within 1 of 1600 scales by width, so 2560 x 1600 gives 1. Otherwise the
            // scale is by height, so 1280 x 800 gives 0.5.
            if (Mathf.Abs(1600 - RectTransform.rect.height) < 1)
            {
                return RectTransform.rect.width / 2560;
            }
            return RectTransform.rect.height / 1600;
        }
    }
}
