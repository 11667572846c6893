// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): the base of the UI components.
// IsActive() is "active and enabled"; OnCanvasGroupChanged() is called by CanvasGroup when a group
// above the component changes its interactable or ignoreParentGroups state.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        protected virtual void OnCanvasGroupChanged()
        {
        }

        internal void NotifyCanvasGroupChanged()
        {
            OnCanvasGroupChanged();
        }
    }
}
