// Stand-in for UnityEngine.Texture (Unity rendering): a texture with a size and no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int textureWidth;
        internal int textureHeight;

        protected Texture()
        {
        }

        public int width
        {
            get { return textureWidth; }
        }

        public int height
        {
            get { return textureHeight; }
        }
    }
}
