// Stand-in for UnityEngine.UI.ILayoutElement, LayoutElement and LayoutRebuilder (Unity UI): the
// preferred width a layout element reports (TextMeshPro measures its text), a LayoutElement's kept
// minimum height, and a rebuild request that does nothing (layout is presentation here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredWidth { get; }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float elementMinHeight = -1f;

        public LayoutElement()
        {
            RectTransformRequirement.Apply(this);
        }

        public virtual float minHeight
        {
            get { return elementMinHeight; }
            set { elementMinHeight = value; }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
