// Stand-in for UnityEngine.EdgeCollider2D (Unity 2D physics): a line through points, moved by offset; by default
// the segment from (-0.5, 0) to (0.5, 0), as in Unity.
namespace UnityEngine
{
    public class EdgeCollider2D : Collider2D
    {
        private Vector2[] edgePoints =
        {
            new Vector2(-0.5f, 0f),
            new Vector2(0.5f, 0f)
        };

        internal override Vector2[] LocalShape()
        {
            return edgePoints;
        }
    }
}
