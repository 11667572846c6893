/*
 * A map button that delays its click by clickDelay through SuperInvoke and clears its highlight
 * just before the click fires. An optional IUIButtonHighlight on the same object is switched on at
 * pointer enter and off at pointer exit, but only while the button is interactable.
 */
using ObreMex.SuperInvoke;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AlroVia.RoadTrip.Views
{
  public class MapButton : UIButtonBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
  {
    private bool isClicked;
    [SerializeField]
    private float clickDelay;
    /// <summary>
    /// Stays null if the object has no highlight component, or before Start runs; every use goes
    /// through ?., so highlighting is then simply skipped.
    /// </summary>
    private IUIButtonHighlight uiButtonHighlight;

    public void OnPointerClick(PointerEventData eventData)
    {
      // Interactability is checked at click time only; a click inside the delay still fires
      // afterwards, and further clicks are ignored until it has.
      if (this.isClicked || !this.IsInteractable())
        return;
      this.isClicked = true;
      SuperInvoke.Run(() =>
      {
        this.isClicked = false;
        this.uiButtonHighlight?.SetHighlight(false);
        this.onClick.Invoke();
      }, this.clickDelay);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      if (!this.IsInteractable())
        return;
      this.uiButtonHighlight?.SetHighlight(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
      if (!this.IsInteractable())
        return;
      this.uiButtonHighlight?.SetHighlight(false);
    }

    public void Start()
    {
      this.uiButtonHighlight = this.GetComponent<IUIButtonHighlight>();
    }
  }
}
