// Stand-in for UnityEngine.PolygonCollider2D (Unity 2D physics): a polygon through points (one path), moved by
// offset. Added to an object with a sprite, it takes the sprite's rectangle (Unity would trace the sprite's
// outline, which needs pixels); otherwise a 1 x 1 square.
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] polygonPoints =
        {
            new Vector2(-0.5f, -0.5f),
            new Vector2(0.5f, -0.5f),
            new Vector2(0.5f, 0.5f),
            new Vector2(-0.5f, 0.5f)
        };

        internal override Vector2[] LocalShape()
        {
            return polygonPoints;
        }

        internal override void FitToSprite(Sprite sprite)
        {
            var min = sprite.bounds.min;
            var max = sprite.bounds.max;
            polygonPoints = new[]
            {
                new Vector2(min.x, min.y),
                new Vector2(max.x, min.y),
                new Vector2(max.x, max.y),
                new Vector2(min.x, max.y)
            };
        }
    }
}
