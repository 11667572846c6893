// Stand-in for UnityEngine.Collider2D (Unity 2D physics): no simulation. A collider is its shape (given by the
// subclass) moved by offset and carried into world space by the transform; bounds is the world box around that
// shape. Physics2D tests points and rays against these bounds, and sends the trigger messages when they meet.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        protected Collider2D()
        {
            // Unity fits a collider added to an object that shows a sprite to that sprite. (A clone then takes the
            // original's values, copied over these.)
            var spriteRenderer = gameObject != null ? gameObject.GetComponent<SpriteRenderer>() : null;
            if (spriteRenderer != null && spriteRenderer.sprite != null)
            {
                FitToSprite(spriteRenderer.sprite);
            }
        }

        public Vector2 offset { get; set; }

        /// <summary>A trigger takes part in no collision; Physics2D sends OnTriggerEnter2D when another collider meets it.</summary>
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                var points = LocalShape();
                var local = new Vector3[points.Length];
                for (var i = 0; i < points.Length; i++)
                {
                    local[i] = new Vector3(points[i].x + offset.x, points[i].y + offset.y, 0f);
                }

                return WorldShape.BoundsOf(transform, local);
            }
        }

        /// <summary>The shape's outline in local space, before offset.</summary>
        internal abstract Vector2[] LocalShape();

        /// <summary>Takes the shape of the sprite (called when the collider is added to an object showing it).</summary>
        internal virtual void FitToSprite(Sprite sprite)
        {
        }

        /// <summary>The colliders that take part in queries: enabled, on active objects of the loaded scenes.</summary>
        internal static System.Collections.Generic.IEnumerable<Collider2D> Live()
        {
            foreach (Collider2D collider in Engine.FindObjects(typeof(Collider2D), false))
            {
                yield return collider;
            }
        }
    }
}
