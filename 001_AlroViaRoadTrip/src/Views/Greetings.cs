/*
 * Shows a greeting screen for a state, built from a background, a scene image, the state image and
 * the state's name. It starts fully transparent. FadeIn fades it to opaque, holds it for
 * waitDuration, and then calls back. FadeOut fades it back to transparent before calling back.
 */
using System;
using DG.Tweening;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class Greetings : UICanvasGroup
    {
        [SerializeField] private UIMultiTextGroup stateName;
        public string StateName { set { stateName.SetText(value); } }
        [SerializeField] private Image background;
        [SerializeField] private Image scene; 
        [SerializeField] private Image state;
        
        /// <summary>
        /// Seconds the screen stays fully visible after fading in, limited to between 0 and 5 in
        /// the inspector.
        /// </summary>
        [SerializeField, Range(0f,5f)] private float waitDuration;
        public void Start()
        {
            canvasGroup.alpha = 0;
        }
        
        public void Setup(Sprite stateSprite, Sprite backgroundSprite, Sprite miniGameBackgroundSprite)
        {
            background.sprite = backgroundSprite;
            scene.sprite = miniGameBackgroundSprite;
            state.sprite = stateSprite;            
        }

        /// <summary>
        /// onCompleted runs only after both the fade and the waitDuration hold have finished.
        /// </summary>
        public void FadeIn(Action onCompleted)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(canvasGroup.DOFade(1, duration)).AppendInterval(waitDuration)
                    .OnComplete(() => onCompleted?.Invoke());
        }

        public void FadeOut(Action onCompleted)
        {
            canvasGroup
               .DOFade(0, duration)
               .OnComplete(() => onCompleted?.Invoke());
        }
    }
}
