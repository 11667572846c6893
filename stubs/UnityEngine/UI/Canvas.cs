// Stand-in for UnityEngine.Canvas (Unity UI): the root of a UI hierarchy. Nothing is drawn; it keeps
// its camera and scale factor, and its pixel rect is the screen (Screen.width x Screen.height).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private Camera canvasCamera;
        private float scale = 1f;

        public Canvas()
        {
            RectTransformRequirement.Apply(this);
        }

        public Camera worldCamera
        {
            get { return canvasCamera; }
            set { canvasCamera = value; }
        }

        public float scaleFactor
        {
            get { return scale; }
            set { scale = value; }
        }

        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
    }
}
