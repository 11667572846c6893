using UnityEngine;

namespace AlroVia.GameKit.UI
{
    public static class RectTransformEx
    {
        /// <summary>
        /// Zero offsets make the rect fill its anchors exactly, so pair with SetStretchStretch for
        /// full-parent size.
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
        /// Bounds centre is the rect centre with z zero.
        /// </summary>
        public static Bounds GetWorldBounds(this RectTransform rectTransform)
        {
            var rect = GetWorldRect(rectTransform);
            return new Bounds(rect.center, rect.size);
        }

        /// <summary>
        /// Corners come back bottom-left, top-left, top-right, bottom-right; index 0 and 2 span the
        /// rect, assuming no rotation.
        /// </summary>
        public static Rect GetWorldRect(this RectTransform rectTransform)
        {
            var array = new Vector3[4];
            rectTransform.GetWorldCorners(array);
            var width = array[2].x - array[0].x;
            var height = array[2].y - array[0].y;

            return new Rect(array[0], new Vector2(width, height));
        }
    }
}
