// Stand-in for UnityEngine.SpriteRenderer (Unity 2D): nothing is drawn. Keeps the sprite and colour; bounds is the
// sprite's local bounds carried into world space by the transform (position, rotation, scale).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }

                return WorldShape.BoundsOf(transform, sprite.bounds);
            }
        }
    }
}
