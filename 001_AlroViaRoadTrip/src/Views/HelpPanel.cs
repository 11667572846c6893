/*
 * Represents one page of a help sequence that links to its previous and next pages. Each page
 * starts transparent, and the caller fades pages in and out with a duration it chooses, getting a
 * callback when each fade ends.
 */
using System;
using DG.Tweening;
using AlroVia.GameKit.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class HelpPanel: UIBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup = default;
        /// <summary>
        /// Neighbouring pages set in the inspector, so the caller can step through them in either
        /// direction.
        /// </summary>
        public HelpPanel PrevPanel => prevPanel;
        [SerializeField] private HelpPanel prevPanel = default;
        public HelpPanel NextPanel => nextPanel;
        [SerializeField] private HelpPanel nextPanel = default;

        public void Start()
        {
            canvasGroup.alpha         = 0f;
        }
        
        public void FadeIn(float duration, Action onComplete)
        {
            canvasGroup
               .DOFade(1, duration)
               .OnComplete(() => onComplete?.Invoke());
        }

        public void FadeOut(float duration, Action onComplete)
        {
            canvasGroup
               .DOFade(0, duration)
               .OnComplete(() => onComplete?.Invoke());
        }
    }
}
