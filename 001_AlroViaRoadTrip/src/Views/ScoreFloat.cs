using DG.Tweening;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Fluent setters configure the text, then Float or FadeOut plays once and destroys this
    /// GameObject when the sequence completes.
    /// </summary>
    public class ScoreFloat : UIBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private TextMeshProUGUI body;

        private Sequence floatSequence;

        [SerializeField]
        private Vector3 punchScale;

        [SerializeField, Range(0, 1)]
        private float punchDuration;

        [SerializeField, Range(0, 10)]
        private float moveDuration;

        [SerializeField, Range(0, 1)]
        private float moveDelay;

        [SerializeField, Range(0, 1)]
        private float fadeInDuration;

        [SerializeField, Range(0, 1)]
        private float fadeOutDuration;

        [SerializeField, Range(0, 10)]
        private float fadeOutDelay;

        [SerializeField]
        private float offsetY;

        [SerializeField]
        private int minFontSize;

        [SerializeField]
        private int maxFontSize;

        private Sequence fadeSequence;

        public TextMeshProUGUI Body => body;

        public int MinFontSize => minFontSize;

        /// <summary>
        /// Kills only live sequences so a destroyed object is never tweened.
        /// </summary>
        public void OnDestroy()
        {
            if (floatSequence?.active == true)
            {
                floatSequence.Kill();
            }

            if (fadeSequence?.active == true)
            {
                fadeSequence.Kill();
            }
        }

        public ScoreFloat SetFontSize(int fontSize)
        {
            body.fontSize = fontSize;
            // Also capping fontSizeMax keeps TextMeshPro auto-sizing from growing the text past
            // the requested size.
            body.fontSizeMax = fontSize;
            return this;
        }

        /// <summary>
        /// Sets the color of the body.
        /// </summary>
        public ScoreFloat SetColor(Color color)
        {
            body.color = color;
            return this;
        }

        /// <summary>
        /// Sets the body.
        /// </summary>
        public ScoreFloat SetBody(string s)
        {
            body.text = s;
            return this;
        }

        /// <summary>
        /// Handles the float of score animation. Is destroyed when complete.
        /// </summary>
        /// <param name="doPunchScale">If set to <c>true</c> do punch scale.</param>
        public void Float(bool doPunchScale)
        {
            // Alpha is zeroed before the fade so the pop-up never flashes at full opacity on its
            // first frame.
            floatSequence = DOTween.Sequence();

            // Fade in
            canvasGroup.alpha = 0;
            floatSequence.Append(canvasGroup.DOFade(1, fadeInDuration));

            // Punch scale
            if (doPunchScale)
            {
                floatSequence.Append(transform.DOPunchScale(punchScale, punchDuration));
            }

            // Delay before moving
            floatSequence.AppendInterval(moveDelay);

            // Move up
            floatSequence.Append(RectTransform.DOAnchorPosY(RectTransform.anchoredPosition.y + offsetY, moveDuration));

            // Fade out after delay
            float fadeOutStart = fadeOutDelay + moveDelay + fadeInDuration + (doPunchScale ? punchDuration : 0);
            floatSequence.Insert(fadeOutStart, canvasGroup.DOFade(0, fadeOutDuration));

            // Destroy when complete
            floatSequence.OnComplete(() => Destroy(gameObject));
        }

        /// <summary>
        /// Fades out the previous ScoreFloat animation and allows the user to view the new value.
        /// </summary>
        public void FadeOut()
        {
            // Fade in, hold, then fade out
            canvasGroup.alpha = 0;
            // Unlike Float, this never moves or punches; it only fades in, holds for fadeOutDelay,
            // then fades out.
            fadeSequence = DOTween.Sequence();
            fadeSequence.Append(canvasGroup.DOFade(1, fadeInDuration));
            fadeSequence.AppendInterval(fadeOutDelay);
            fadeSequence.Append(canvasGroup.DOFade(0, fadeOutDuration));

            // Destroy when complete
            fadeSequence.OnComplete(() => Destroy(gameObject));
        }
    }
}
