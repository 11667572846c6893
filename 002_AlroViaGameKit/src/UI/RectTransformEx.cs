/*
 * Extension methods that set common anchor presets on a RectTransform and read its world-space
 * rectangle.
 */
using UnityEngine;

namespace AlroVia.GameKit.UI
{
    public static class RectTransformEx
    {
        /// <summary>
        /// Zero offsets make the rectangle match its anchors exactly; after SetStretchStretch, that
        /// fills the parent.
        /// </summary>
        public static void SetReset(this RectTransform rectTransform)
        {
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.localScale = Vector3.one;
        }

        public static void SetStretchStretch(this RectTransform rectTransform)
        {
            rectTransform.anchorMin = new Vector2(0f, 0f);
            rectTransform.anchorMax = new Vector2(1f, 1f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        public static void SetCenterMiddle(this RectTransform rectTransform)
        {
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// The Rect's 2D center and size become a Bounds with z and depth of zero, which suits
        /// BoundsUtility's x-y overlap.
        /// </summary>
        public static Bounds GetWorldBounds(this RectTransform rectTransform)
        {
            var rect = GetWorldRect(rectTransform);
            return new Bounds(rect.center, rect.size);
        }

        /// <summary>
        /// Unity fills the corners in the order bottom-left, top-left, top-right, bottom-right.
        /// Corners 0 and 2 therefore span the rectangle, and z is dropped.
        /// </summary>
        public static Rect GetWorldRect(this RectTransform rectTransform)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            var width = corners[2].x - corners[0].x;
            var height = corners[2].y - corners[0].y;

            return new Rect(corners[0], new Vector2(width, height));
        }
    }
}
