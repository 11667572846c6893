// Stand-in for UnityEngine.Texture2D (Unity rendering): a blank texture that only has a size; LoadImage
// (ImageConversion) takes the size from the image header. Apply uploads nothing.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }

        public void Apply()
        {
        }
    }
}
