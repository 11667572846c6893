/*
 * Shows a countdown dial whose fill and label count down on a 60-second scale. Start records the
 * inspector scale and shrinks the watch to zero. StartCountdown then builds one DOTween sequence:
 * it pops the watch in, drains the fill linearly over the given duration while redrawing the
 * seconds, pops it out and calls the callback. Pause and OnDestroy act on that same sequence.
 */
using DG.Tweening;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class StopWatch : UIBehaviour
    {
        [SerializeField]
        private Image progress;

        [SerializeField]
        private TextMeshProUGUI label;

        [SerializeField]
        private float scaleDuration;

        private Sequence sequence;

        private Vector3 initialScale;

        private void OnDestroy()
        {
            if (sequence?.active == true)
            {
                sequence.Kill();
            }
        }

        private void Start()
        {
            initialScale = RectTransform.localScale;
            RectTransform.localScale = Vector3.zero;
        }

        public void Pause(bool isPaused)
        {
            // Ignores calls made before StartCountdown, after the sequence was killed, or once it
            // has finished.
            if (sequence == null || !sequence.IsActive() || sequence.IsComplete())
                return;

            if (isPaused)
            {
                sequence.Pause();
            }
            else
            {
                sequence.Play();
            }
        }

        /// <summary>
        /// Starts the countdown.
        /// </summary>
        /// <param name="duration">The duration in seconds.</param>
        /// <param name="onComplete">On complete action.</param>
        public void StartCountdown(float duration, System.Action onComplete)
        {
            label.text = string.Format("<mspace=60>{0:00}</mspace>", duration);
            // The fill is a fraction of one minute, so a 30-second duration starts at 0.5.
            progress.fillAmount = (duration / 60f);

            // A countdown still running is killed, so only the newest callback can fire.
            if (sequence?.active == true)
            {
                sequence.Kill();
            }

            sequence = DOTween.Sequence();
            sequence.Append(RectTransform.DOScale(initialScale, scaleDuration).SetEase(Ease.OutBack));
            sequence.Append(progress
                .DOFillAmount(0, duration)
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    // Seconds are read back from the current fill: a fill of 0.25 shows as 15,
                    // formatted to two digits.
                    float secondsLeft = progress.fillAmount * 60f;
                    label.text = string.Format("<mspace=60>{0:00}</mspace>", secondsLeft);
                }));
            sequence.Append(RectTransform.DOScale(Vector3.zero, scaleDuration).SetEase(Ease.InBack));
            sequence.OnComplete(() => onComplete());
        }
    }
}
