/*
 * A card for one mini-game mode. Setup sets its object name, label, resource path and thumbnail.
 * ScaleIn pops the card from zero scale with an OutBack ease. ShowCompleted shows or hides the
 * completed badge and pops it in only when the state changes and animation is asked for.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
  public class MiniGameCard : UIBehaviour
  {
    /// <summary>
    /// Starts false, so a first call with false never animates, while a first call with true and
    /// animate set does.
    /// </summary>
    private bool lastIsCompleted;
    private string resourcePath;
    [SerializeField]
    private TextMeshProUGUI gameModeName;
    [SerializeField]
    private Image thumbnail;
    [SerializeField]
    private Image completed;
    [SerializeField]
    private MapButton button;
    [SerializeField]
    [Range(0.0f, 1f)]
    private float updateDuration;
    [SerializeField]
    [Range(0.0f, 1f)]
    private float scaleDuration;

    public MapButton Button
    {
      get
      {
        return this.button;
      }
    }

    public string ResourcePath
    {
      get
      {
        return this.resourcePath;
      }
    }

    public Tween ScaleIn()
    {
      // Scale is forced to zero first, so the pop always starts from nothing, even if the card was
      // already showing.
      this.Hide();
      return this.RectTransform.DOScale(Vector3.one, this.scaleDuration).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
      this.RectTransform.localScale = Vector3.zero;
    }

    public void Setup(string id, string textId, string path, Sprite thumb)
    {
      this.name = id;
      this.gameModeName.text = textId;
      this.resourcePath = path;
      this.thumbnail.sprite = thumb;
    }

    public void ShowCompleted(bool isCompleted, bool animate = false)
    {
      this.completed.gameObject.SetActive(isCompleted);
      // Visibility is applied on every call; only a change of state goes on to the animation.
      if (this.lastIsCompleted == isCompleted)
        return;
      // The stored state is updated even when animate is false, so a later animated call with the
      // same value won't pop the badge.
      this.lastIsCompleted = isCompleted;
      if (!animate)
        return;
      this.completed.rectTransform.localScale = Vector3.zero;
      this.completed.rectTransform.DOScale(1f, this.updateDuration).SetEase(Ease.OutBack);
    }
  }
}
