// Stand-in for UnityEngine.BoxCollider2D (Unity 2D physics): a box of the given size around offset. Added to an
// object with a sprite, it takes the sprite's size and centre, as in Unity; otherwise it is 1 x 1.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2[] LocalShape()
        {
            var half = new Vector2(size.x * 0.5f, size.y * 0.5f);
            return new[]
            {
                new Vector2(-half.x, -half.y),
                new Vector2(half.x, -half.y),
                new Vector2(half.x, half.y),
                new Vector2(-half.x, half.y)
            };
        }

        internal override void FitToSprite(Sprite sprite)
        {
            var spriteBounds = sprite.bounds;
            size = new Vector2(spriteBounds.size.x, spriteBounds.size.y);
            offset = new Vector2(spriteBounds.center.x, spriteBounds.center.y);
        }
    }
}
