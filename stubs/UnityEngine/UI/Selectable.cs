// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of Button, Toggle and Slider.
// interactable is kept; turning it off drops the EventSystem selection when this object holds it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool selectableInteractable = true;

        public bool interactable
        {
            get { return selectableInteractable; }
            set
            {
                if (selectableInteractable == value)
                {
                    return;
                }
                selectableInteractable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }
    }
}
