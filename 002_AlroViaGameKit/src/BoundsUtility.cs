/*
 * Returns the share of box a's x-y area that box b overlaps, from 0 to 1, ignoring z. For a 2 x 2
 * box a with a 1 x 2 overlap, this gives 0.5.
 */
using UnityEngine;

namespace AlroVia.GameKit
{
    public static class BoundsUtility
    {
        public static float GetIntersectionPercentage(Bounds a, Bounds b)
        {
            var x = Mathf.Max(0, Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x));
            var y = Mathf.Max(0, Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y));

            // Intersection
            var intersectingArea = x * y;

            // Element A
            var elementArea = a.size.x * a.size.y;

            // Percentage
            return Mathf.Clamp(intersectingArea / elementArea, 0f, 1f);
        }
    }
}
