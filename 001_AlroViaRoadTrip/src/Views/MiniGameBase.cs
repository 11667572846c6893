/*
 * The view shared by mini-games. It exposes the hint and menu buttons and the behind transform,
 * builds a paused entrance sequence that the caller plays with StartAnimIn, and runs a hint
 * countdown that OnPause can pause.
 */
using System;
using DG.Tweening;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
  public class MiniGameBase : CanvasGroupBehaviour
  {
    [SerializeField]
    private UIButtonContainer hintButtonContainer;
    [SerializeField]
    private UIButtonContainer menuButtonContainer;
    [SerializeField]
    private Panel panelTop;
    [SerializeField]
    private Panel panel;
    [SerializeField]
    private PanelScore panelScore;
    [SerializeField]
    private StopWatch hintStopWatch;
    [SerializeField]
    private RectTransform behind;

    public UIButton HintButton
    {
      get
      {
        return this.hintButtonContainer.Button;
      }
    }

    public UIButton MenuButton
    {
      get
      {
        return this.menuButtonContainer.Button;
      }
    }

    public RectTransform Behind
    {
      get
      {
        return this.behind;
      }
    }

    /// <summary>
    /// The two panels and two buttons animate in together from time zero. onAnimComplete fires
    /// after the longest of them ends, and only once the caller plays the paused sequence.
    /// </summary>
    public Sequence SetupAnimIn(Action onAnimComplete)
    {
       Sequence s = DOTween.Sequence();
       s.Insert(0.0f, this.panelTop.DoMoveIn());
       s.Insert(0.0f, this.panel.DoMoveIn());
       s.Insert(0.0f, this.menuButtonContainer.DoScaleIn());
       s.Insert(0.0f, this.hintButtonContainer.DoScaleIn());
       s.OnComplete(() => onAnimComplete?.Invoke());
       s.Pause();
       return s;
    }

    public void StartAnimIn(Sequence sequence)
    {
       sequence.Play();
    }

    public void OnPause(bool isPaused)
    {
      this.hintStopWatch.Pause(isPaused);
    }

    public void ShowHint(float t, Func<bool> checkIsHintAvailable)
    {
      // The hint button stays off during the countdown. checkIsHintAvailable runs only when the
      // countdown ends, not now, and decides whether the button comes back on.
      this.HintButton.interactable = false;
      this.hintStopWatch.StartCountdown(t, () => this.HintButton.interactable = checkIsHintAvailable());
    }

    public void ShowScore(int newScore)
    {
       this.panelScore.ShowScore(newScore);
    }
  }
}
