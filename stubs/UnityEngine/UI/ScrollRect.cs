// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): content and viewport kept; the normalized scroll
// position is real geometry: 0 puts the content's low edge on the viewport's low edge, 1 its high
// edge on the viewport's high edge (vertical: 1 = top), and setting it moves the content. Content no
// larger than the viewport does not scroll. No dragging or inertia.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform scrollContent;
        [SerializeField] private RectTransform scrollViewport;

        public ScrollRect()
        {
            RectTransformRequirement.Apply(this);
        }

        public RectTransform content
        {
            get { return scrollContent; }
            set { scrollContent = value; }
        }

        public RectTransform viewport
        {
            get { return scrollViewport; }
            set { scrollViewport = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        /// <summary>
        /// Without a viewport the ScrollRect's own rect is the view, as in Unity.
        /// </summary>
        private RectTransform ViewRect => scrollViewport != null ? scrollViewport : transform as RectTransform;

        internal float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(out Rect view, out Rect contentBounds))
            {
                return 0f;
            }
            float hidden = contentBounds.size[axis] - view.size[axis];
            if (hidden <= 0f)
            {
                return 0f;
            }
            return (view.min[axis] - contentBounds.min[axis]) / hidden;
        }

        internal void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(out Rect view, out Rect contentBounds))
            {
                return;
            }
            float hidden = contentBounds.size[axis] - view.size[axis];
            if (hidden <= 0f)
            {
                return;
            }
            // Example: content 400 high in a 100 high view, value 0.25: the content's bottom goes
            // 75 below the view's bottom.
            float targetMin = view.min[axis] - value * hidden;
            Vector2 shift = Vector2.zero;
            shift[axis] = targetMin - contentBounds.min[axis];
            if (shift[axis] != 0f)
            {
                scrollContent.position += RectGeometry.LocalToWorldVector(ViewRect, shift);
            }
        }

        /// <summary>
        /// The view's rect and the content's bounds, both in the view's own space.
        /// </summary>
        private bool GetBounds(out Rect view, out Rect contentBounds)
        {
            view = default;
            contentBounds = default;
            RectTransform viewRect = ViewRect;
            if (scrollContent == null || viewRect == null)
            {
                return false;
            }
            view = viewRect.rect;
            Vector3[] corners = RectGeometry.WorldCorners(scrollContent);
            Vector2 min = RectGeometry.WorldToLocal(viewRect, corners[0]);
            Vector2 max = min;
            for (int i = 1; i < corners.Length; i++)
            {
                Vector2 corner = RectGeometry.WorldToLocal(viewRect, corners[i]);
                min = Vector2.Min(min, corner);
                max = Vector2.Max(max, corner);
            }
            contentBounds = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            return true;
        }
    }
}
