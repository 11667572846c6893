// Stand-in for UnityEngine.UI.Image (Unity UI): sprite, fill amount (0..1), type and the other
// settings the game writes are kept; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple
        }

        [SerializeField] private Sprite imageSprite;
        [SerializeField] private Type imageType = Type.Simple;
        [SerializeField] private float imageFillAmount = 1f;
        [SerializeField] private bool imagePreserveAspect;
        private float hitTestThreshold;

        /// <summary>Sizes the RectTransform to the sprite's size in pixels.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }

        public Sprite sprite
        {
            get { return imageSprite; }
            set { imageSprite = value; }
        }

        public Type type
        {
            get { return imageType; }
            set { imageType = value; }
        }

        public float fillAmount
        {
            get { return imageFillAmount; }
            set { imageFillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect
        {
            get { return imagePreserveAspect; }
            set { imagePreserveAspect = value; }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return hitTestThreshold; }
            set { hitTestThreshold = value; }
        }
    }
}
