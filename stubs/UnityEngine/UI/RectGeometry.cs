// Stand-in helper (no Unity counterpart): plain geometry on a RectTransform's world corners, shared by
// RectTransformUtility and ScrollRect. Corners are bottom-left, top-left, top-right, bottom-right.
namespace UnityEngine
{
    internal static class RectGeometry
    {
        internal static Vector3[] WorldCorners(RectTransform rectTransform)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            return corners;
        }

        /// <summary>
        /// The point's position in the rect's own space (origin at the pivot, as rect is), found by
        /// projecting it on the rect's world edges.
        /// </summary>
        internal static Vector2 WorldToLocal(RectTransform rectTransform, Vector3 worldPoint)
        {
            Vector3[] corners = WorldCorners(rectTransform);
            Rect rect = rectTransform.rect;
            Vector3 offset = worldPoint - corners[0];
            float u = Fraction(offset, corners[3] - corners[0]);
            float v = Fraction(offset, corners[1] - corners[0]);
            return new Vector2(rect.xMin + u * rect.width, rect.yMin + v * rect.height);
        }

        /// <summary>
        /// A displacement in the rect's own space turned into world space.
        /// </summary>
        internal static Vector3 LocalToWorldVector(RectTransform rectTransform, Vector2 localVector)
        {
            Vector3[] corners = WorldCorners(rectTransform);
            Rect rect = rectTransform.rect;
            Vector3 worldVector = Vector3.zero;
            if (rect.width != 0f)
            {
                worldVector += (corners[3] - corners[0]) * (localVector.x / rect.width);
            }
            if (rect.height != 0f)
            {
                worldVector += (corners[1] - corners[0]) * (localVector.y / rect.height);
            }
            return worldVector;
        }

        /// <summary>
        /// The rect's plane as a point on it and its normal; a rect of no area faces -z (towards a
        /// camera looking along +z) through its position.
        /// </summary>
        internal static void Plane(RectTransform rectTransform, out Vector3 point, out Vector3 normal)
        {
            Vector3[] corners = WorldCorners(rectTransform);
            normal = Vector3.Cross(corners[1] - corners[0], corners[3] - corners[0]);
            if (normal.sqrMagnitude > 0f)
            {
                point = corners[0];
                normal = normal.normalized;
            }
            else
            {
                point = rectTransform.position;
                normal = Vector3.back;
            }
        }

        private static float Fraction(Vector3 offset, Vector3 edge)
        {
            float lengthSquared = Vector3.Dot(edge, edge);
            return lengthSquared > 0f ? Vector3.Dot(offset, edge) / lengthSquared : 0f;
        }
    }
}
