// Stand-in for UnityEngine.TextAnchor (Unity engine): where content is aligned in its box
// (used as LayoutGroup.childAlignment).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0
    }
}
