/*
 * Converts positions between world space, a canvas and other UI rectangles. Calls into Unity's own
 * RectTransformUtility use the full name because this class shares that name.
 */
using UnityEngine;

namespace AlroVia.GameKit
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToCanvasPosition(RectTransform canvasRectTransform, Camera camera, Vector3 position)
        {
            var viewportPoint = camera.WorldToViewportPoint(position);
            var sizeDelta = canvasRectTransform.sizeDelta;
            // The viewport's 0 to 1 range is scaled by the canvas size and shifted so the pivot
            // becomes the origin. For a 1920 x 1080 canvas with pivot 0.5, viewport (1, 1) gives
            // (960, 540).
            return new Vector2(viewportPoint.x * sizeDelta.x - sizeDelta.x * canvasRectTransform.pivot.x, viewportPoint.y * sizeDelta.y - sizeDelta.y * canvasRectTransform.pivot.y);
        }

        public static Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
        {
            var fromRect = from.rect;
            var fromPivotDerivedOffset = new Vector2(fromRect.width * from.pivot.x + fromRect.xMin, fromRect.height * from.pivot.y + fromRect.yMin);
            // A null camera makes Unity treat both rectangles as screen-space overlay UI.
            var pointInFrom = UnityEngine.RectTransformUtility.WorldToScreenPoint(null, from.position);

            pointInFrom += fromPivotDerivedOffset;
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(to, pointInFrom, null, out var pointInTo);

            var toRect = to.rect;
            var toPivotDerivedOffset = new Vector2(toRect.width * to.pivot.x + toRect.xMin, toRect.height * to.pivot.y + toRect.yMin);
            return to.anchoredPosition + pointInTo - toPivotDerivedOffset;
        }
    }
}
