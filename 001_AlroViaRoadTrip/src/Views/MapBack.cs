/*
 * Animates the US states backdrop behind the map. When the previous scene was title or main, Start
 * hides the canvas, saves the overlay's alpha and then clears it, and scales the states out.
 * AnimIn then scales each state back in one after another, marks the available ones active, fires
 * the callback, and fades the overlay back to the saved alpha. OnReturnToMapBack sets each state's
 * active look at once, with no animation. Start also registers a handler on App for full-screen
 * switches.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
  public class MapBack : CanvasGroupBehaviour
  {
    /// <summary>
    /// Set only in Start, and only when the intro will play; otherwise it stays zero, and AnimIn's
    /// final fade would then make the overlay transparent.
    /// </summary>
    private float overlayAlpha;
    [Inject]
    protected App app;
    [SerializeField]
    private USStates usStates;
    [SerializeField]
    private Image overlay;
    [SerializeField]
    [Range(0f, 1f)]
    private float overlayDuration;
    [SerializeField]
    [Range(0f, 1f)]
    private float startDelay;
    [SerializeField]
    [Range(0f, 1f)]
    private float scaleInDelay;
    [SerializeField]
    [Range(0f, 1f)]
    private float scaleInDuration;
    [SerializeField]
    [Range(0f, 1f)]
    private float waitDuration;
    [SerializeField]
    [Range(0f, 1f)]
    private float fadeInDuration;
    [SerializeField]
    private Ease ease;
    [SerializeField]
    private Vector3 scaleActive;

    public void Start()
    {
      // Assigning, rather than adding, replaces any handler App held before.
      this.app.OnFullScreenSwitch = () => this.usStates.AdjustScale();
      if (!this.GetCanAnimIn())
        return;
      this.canvasGroup.alpha = 0.0f;
      this.overlayAlpha = this.overlay.color.a;
      this.overlay.color = new Color(this.overlay.color.r, this.overlay.color.g, this.overlay.color.b, 0.0f);
      this.usStates.ScaleOut();
    }

    public bool GetCanAnimIn()
    {
      // Only arriving from the "title" or "main" scene plays the intro; any other previous scene
      // keeps the backdrop as it is.
      if (this.app.PreviousActiveScene == "title")
        return true;
      return this.app.PreviousActiveScene == "main";
    }

    public void OnFadeIn(Action onComplete)
    {
      this.canvasGroup.DOFade(1f, this.fadeInDuration).OnComplete(() => onComplete?.Invoke());
    }

    public void AnimIn(List<string> availableStates, Action onAnimComplete)
    {
      Sequence sequence = DOTween.Sequence();
      sequence.SetEase(this.ease);
      // The states are staggered. With startDelay 0.2, scaleInDelay 0.1 and three states, they
      // start at 0.2, 0.3 and 0.4, and scaleTime ends at 0.5.
      float scaleTime = this.startDelay;
      foreach (USState state in this.usStates.States)
      {
        sequence.Insert(scaleTime, state.RectTransform.DOScale(Vector3.one, this.scaleInDuration));
        sequence.Insert(scaleTime, state.Shadow.rectTransform.DOScale(Vector3.one, this.scaleInDuration));
        sequence.Insert(scaleTime, state.Label.rectTransform.DOScale(Vector3.one, this.scaleInDuration));
        scaleTime += this.scaleInDelay;
      }
      sequence.AppendInterval(this.waitDuration);
      // The active pass is timed from the stagger counter, not from the sequence's end. It begins
      // waitDuration after the last state's slot, and the appended interval only lengthens the
      // sequence.
      float showActiveTime = scaleTime + this.waitDuration;
      foreach (USState state in this.usStates.States)
      {
        // A state counts as available when its GameObject name appears in availableStates.
        bool isActive = availableStates.Contains(state.name);
        sequence.Insert(showActiveTime, state.ShowActive(isActive, 0.5f, this.scaleActive));
        showActiveTime += this.scaleInDelay;
      }
      // The callback runs once every scale-in and active tween has finished, and before the
      // overlay fade that follows it.
      sequence.AppendCallback(() => onAnimComplete?.Invoke());
      sequence.Append(this.overlay.DOFade(this.overlayAlpha, this.overlayDuration));
    }

    public void OnReturnToMapBack(List<string> availableStates)
    {
      foreach (USState state in this.usStates.States)
      {
        bool isActive = availableStates.Contains(state.name);
        state.ShowActiveImmediate(isActive);
      }
    }
  }
}
