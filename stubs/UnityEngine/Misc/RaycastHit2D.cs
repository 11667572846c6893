// Stand-in for UnityEngine.RaycastHit2D (Unity 2D physics): the result of a Physics2D query; the default value is a
// miss (no collider).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            this.collider = collider;
            this.point = point;
        }

        public Collider2D collider { get; }

        public Vector2 point { get; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
