/*
 * Shows on two labels whether a sprite's bounds overlap the world-space area of a UI
 * RectTransform, and what share of the sprite's x-y area lies inside it. Start turns the clip rect
 * into a Bounds once, using its world corners and the sprite's depth. Update then checks the
 * sprite's current bounds against it every frame. It also checks a smaller box around the same
 * centre. Because the clip is captured only in Start, later moves or resizes of the clip are not
 * reflected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip
{
    public class BoundsTEST : MonoBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        private Bounds worldBounds;
        [SerializeField]
        private TextMeshProUGUI labelTop;
        [SerializeField]
        private TextMeshProUGUI labelBottom;
        [SerializeField]
        private RectTransform clip;
        [SerializeField]
        private SpriteRenderer item;
        [SerializeField]
        private Canvas canvas;
        public void Start()
        {
            var r = GetWorldRect(clip);
            // The rect is flat, so the bounds get zero depth; they are set at the sprite's depth so
            // that Intersects only weighs the x and y overlap.
            worldBounds = new Bounds(new Vector3(r.center.x, r.center.y, item.bounds.center.z), r.size);
            log.Log($"clip {clip} rect {r} bounds {worldBounds}");
            log.Log($"item {item} bounds {item.bounds}");
        }

        private void Update()
        {
            var p = GetIntersectionPercentage(item.bounds, worldBounds);
            var isInsideBounds = item.bounds.Intersects(worldBounds);
            labelTop.text = $"intersects {isInsideBounds} bounds {item.bounds} percent {p}";
            // The test box keeps the sprite's centre but a quarter of its size; a 2 x 2 sprite
            // gives a 0.5 x 0.5 box.
            var halfBounds = new Bounds(item.bounds.center, item.bounds.size * 0.25f);
            var isInsideHalfBounds = halfBounds.Intersects(worldBounds);
            labelBottom.text = $"intersects {isInsideHalfBounds} bounds {halfBounds}";
        }
 
        /// <summary>
        /// GetWorldCorners fills the array as bottom-left, top-left, top-right, bottom-right, so
        /// corner 2 minus corner 0 gives the width and height, and corner 0 becomes the Rect
        /// origin.
        /// </summary>
        static Rect GetWorldRect (RectTransform rt)
        {
            // Convert the rectangle to world corners and grab the bottom left
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            float width = corners[2].x - corners[0].x;
            float height = corners[2].y - corners[0].y;
            return new Rect(corners[0], new Vector2(width, height)); 
        }

        /// <summary>
        /// Finds the overlap width and height on x and y, each floored at zero when the boxes miss
        /// each other, and divides their product by a's area; z is ignored. With a spanning 0..2 on
        /// both axes and b spanning 1..3 in x and 0..2 in y, the overlap is 1 x 2 = 2 over an area
        /// of 4, giving 0.5.
        /// </summary>
        private float GetIntersectionPercentage(Bounds a, Bounds b)
        {
            float x = Mathf.Max(0, Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x));
            float y = Mathf.Max(0, Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y));
            float areaA = a.size.x * a.size.y;

            return Mathf.Clamp(x*y / areaA,0,1);
        }

    }

}
