// Stand-in for UnityEngine.UI.ProceduralImage.ProceduralImage (Procedural UI Image package): an Image
// with rounded corners in the real package; here a plain Image (the game uses its fill amount).
namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
    }
}
