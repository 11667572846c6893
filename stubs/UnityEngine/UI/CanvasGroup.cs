// Stand-in for UnityEngine.CanvasGroup (Unity UI): alpha (0..1), interactable and ignoreParentGroups
// kept; when interactable or ignoreParentGroups changes, every UIBehaviour below is told
// (OnCanvasGroupChanged), as Unity does.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float groupAlpha = 1f;
        [SerializeField] private bool groupInteractable = true;
        [SerializeField] private bool groupIgnoreParentGroups;

        public float alpha
        {
            get { return groupAlpha; }
            set { groupAlpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return groupInteractable; }
            set
            {
                if (groupInteractable == value)
                {
                    return;
                }
                groupInteractable = value;
                NotifyChildren();
            }
        }

        public bool ignoreParentGroups
        {
            get { return groupIgnoreParentGroups; }
            set
            {
                if (groupIgnoreParentGroups == value)
                {
                    return;
                }
                groupIgnoreParentGroups = value;
                NotifyChildren();
            }
        }

        private void NotifyChildren()
        {
            foreach (UIBehaviour behaviour in GetComponentsInChildren<UIBehaviour>(true))
            {
                behaviour.NotifyCanvasGroupChanged();
            }
        }
    }
}
