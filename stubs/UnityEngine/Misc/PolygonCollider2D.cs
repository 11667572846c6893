// Stand-in for UnityEngine.PolygonCollider2D (Unity 2D physics): only the type, which the game names in
// GetComponent lookups. None is ever added here, so it has no shape of its own and is abstract.
namespace UnityEngine
{
    public abstract class PolygonCollider2D : Collider2D
    {
    }
}
