// Stand-in helper for Unity UI's [RequireComponent(typeof(RectTransform))] on its components (Graphic,
// Canvas, ScrollRect, Slider, the layout components): adding one of them to a GameObject that has a
// plain Transform gives the GameObject a RectTransform in its place, as in Unity, so
// `new GameObject(name, typeof(Image))` has a RectTransform.
namespace UnityEngine
{
    internal static class RectTransformRequirement
    {
        internal static void Apply(Component component)
        {
            GameObject owner = component.gameObject;
            if (!ReferenceEquals(owner, null) && !(owner.transform is RectTransform))
            {
                owner.AddComponent<RectTransform>();
            }
        }
    }
}
