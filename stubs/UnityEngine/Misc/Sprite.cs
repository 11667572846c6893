// Stand-in for UnityEngine.Sprite (Unity 2D): a blank placeholder cut from a texture: the rect, pivot and
// pixels-per-unit given to Sprite.Create, and the local bounds they make. Made without Sprite.Create (the engine's
// placeholder for art), it is a 1 x 1 pixel sprite of a 1 x 1 texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Texture2D spriteTexture;
        private Rect spriteRect;
        private Vector2 spritePivot;
        private float spritePixelsPerUnit;

        // A blank placeholder (as Resources.Load gives for art): one pixel of a 1 x 1 texture, pivot in the centre,
        // 100 pixels per unit. Sprite.Create replaces all of it.
        private Sprite()
        {
            spriteTexture = new Texture2D(1, 1);
            spriteRect = new Rect(0f, 0f, 1f, 1f);
            spritePivot = new Vector2(0.5f, 0.5f);
            spritePixelsPerUnit = 100f;
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        public Rect rect
        {
            get { return spriteRect; }
        }

        /// <summary>Local-space bounds: the rect in world units, placed so the pivot is at the origin.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(spriteRect.width / spritePixelsPerUnit, spriteRect.height / spritePixelsPerUnit, 0f);
                var center = new Vector3(
                    (spriteRect.width * 0.5f - spritePivot.x) / spritePixelsPerUnit,
                    (spriteRect.height * 0.5f - spritePivot.y) / spritePixelsPerUnit,
                    0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is normalized (0..1) over the rect, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var sprite = new Sprite();
            sprite.spriteTexture = texture;
            sprite.spriteRect = rect;
            sprite.spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.spritePixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }
}
