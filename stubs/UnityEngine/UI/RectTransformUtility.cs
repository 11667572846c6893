// Stand-in for UnityEngine.RectTransformUtility (Unity UI): screen/world/rect conversions as plain
// geometry on the rect's world corners. With a null camera a screen point is the world point (x, y);
// with a camera the screen point becomes the camera's ray (Camera.ScreenPointToRay) and a world point
// goes through Camera.WorldToScreenPoint.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            RectGeometry.Plane(rect, out Vector3 planePoint, out Vector3 normal);
            float facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(facing) < 1e-6f)
            {
                return false;
            }
            float distance = Vector3.Dot(planePoint - ray.origin, normal) / facing;
            // A camera sees only what is in front of it; without one the screen point's line along
            // z meets the rect wherever it lies.
            if (cam != null && distance < 0f)
            {
                return false;
            }
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 worldPoint))
            {
                localPoint = RectGeometry.WorldToLocal(rect, worldPoint);
                return true;
            }
            return false;
        }

        /// <summary>A rect of no area in the world (e.g. scaled to 0) contains no point.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3[] corners = RectGeometry.WorldCorners(rect);
            return Vector3.Cross(corners[1] - corners[0], corners[3] - corners[0]).sqrMagnitude > 0f
                && ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 localPoint)
                && rect.rect.Contains(localPoint);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 screenPoint = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screenPoint.x, screenPoint.y);
        }

        private static Ray ScreenPointToRay(Camera cam, Vector2 screenPoint)
        {
            if (cam != null)
            {
                return cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            }
            // No camera: the screen is the world's xy plane, looked at along +z.
            return new Ray(new Vector3(screenPoint.x, screenPoint.y, 0f), Vector3.forward);
        }
    }
}
