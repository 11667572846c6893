// Stand-in for UnityEngine.Renderer (Unity rendering): nothing is drawn. Keeps the sorting order; bounds is the
// world-space box of what it would draw (a point at the transform for a plain renderer).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }
}
