// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): the base of Image, Text and
// TextMeshPro. Nothing is drawn; color and raycastTarget are kept, rectTransform is the object's
// RectTransform, SetNativeSize does nothing here (Image sizes itself to its sprite).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color graphicColor = Color.white;
        [SerializeField] private bool graphicRaycastTarget = true;

        protected Graphic()
        {
            RectTransformRequirement.Apply(this);
        }

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        public virtual bool raycastTarget
        {
            get { return graphicRaycastTarget; }
            set { graphicRaycastTarget = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
