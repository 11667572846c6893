/*
 * Runs the title screen's intro and outro animations. Setup assigns sprites to the card images in
 * order. AnimIn flies every card in from a shared start position with staggered starts, then
 * scales in the logo background, the logo and, if shown, the collector's edition badge, and moves
 * west in before a hold and the callback. OnFadeOut fades the card group and then the logo group.
 * ShowCollectorsEdition should come before AnimIn, because AnimIn reads the badge's active state
 * while building its sequence.
 */
using DG.Tweening;
using AlroVia.RoadTrip.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class Title : UICanvasGroup
    {
        [SerializeField]
        private Image[] cards;

        [SerializeField]
        private CanvasGroup cardCanvasGroup;

        [SerializeField]
        private CanvasGroup logoCanvasGroup;

        [Header("Logo")]
        [SerializeField]
        private RectTransform background;

        [SerializeField]
        private RectTransform logo;

        [SerializeField]
        private RectTransform west;

        [SerializeField]
        private Image collectorsEdition;

        [SerializeField, Range(0.0f, 1.0f)]
        private float intervalStep;

        [SerializeField]
        private Vector3 startPosition;

        [SerializeField, Range(0.0f, 10.0f)]
        private float waitDuration;

        [SerializeField, Range(0.0f, 1.0f)]
        private float cardFadeOut;

        [SerializeField, Range(0.0f, 1.0f)]
        private float logoFadeOut;

        [SerializeField, Range(0.0f, 1.0f)]
        private float logoWait;

        public void ShowCollectorsEdition(bool isCollectorsEdition)
        {
            collectorsEdition.gameObject.SetActive(isCollectorsEdition);
        }

        /// <summary>
        /// Sets up the title by assigning the give sprites to the card images. The sprites should all be the same size, otherwise it will void arrangement.
        /// </summary>
        /// <param name="sprites">The sprites to be used for the card images.</param>
        public void Setup(List<Sprite> sprites)
        {
            // Loops over the sprite list, so it may be shorter than cards but not longer, or
            // indexing cards throws.
            for(int i = 0; i < sprites.Count; i++)
            {
                cards[i].sprite = sprites[i];
            }
        }

        /// <summary>
        /// Fades out the cards, then the logo.
        /// </summary>
        /// <param name="onComplete">The on complete.</param>
        public void OnFadeOut(System.Action onComplete)
        {
            // Cards fade first, then after logoWait the logo fades; the callback fires once both
            // are done.
            var seq = DOTween.Sequence();
            seq.Append(cardCanvasGroup.DOFade(0.0f, cardFadeOut));
            seq.AppendInterval(logoWait);
            seq.Append(logoCanvasGroup.DOFade(0.0f, logoFadeOut));
            seq.OnComplete(() => onComplete?.Invoke());
        }

        /// <summary>
        /// Animates in the cards and logo onto the screen. Calls back when complete.
        /// </summary>
        /// <param name="onComplete">The on complete.</param>
        public void AnimIn(System.Action onComplete)
        {
            var seq = DOTween.Sequence();

            float time = 0;
            // Card i starts at i * intervalStep, and after the loop time is cards.Length *
            // intervalStep. For example, 5 cards with a step of 0.1 start the logo group at 0.5.
            for (int i = 0; i < cards.Length; ++i)
            {
                seq.Insert(time, MoveCard(cards[i].rectTransform));
                time += intervalStep;
            }

            seq.Insert(time, uiAnimator.CreateScale(background, Vector3.one, 0.0f, 0.5f, UIAnimator.AnimationType.In, UIAnimator.ScaleDirection.Up, Ease.OutBack));
            // The logo and badge start 0.5 after the background, and the west move 1.0 after it.
            seq.Insert(time + 0.5f, uiAnimator.CreateScale(logo, Vector3.one, 0.0f, 0.5f, UIAnimator.AnimationType.In, UIAnimator.ScaleDirection.Up, Ease.OutBack));
            if(collectorsEdition.gameObject.activeInHierarchy)
                seq.Insert(time + 0.5f, uiAnimator.CreateScale(collectorsEdition.rectTransform, Vector3.one, 0.0f, 0.5f, UIAnimator.AnimationType.In, UIAnimator.ScaleDirection.Up, Ease.OutBack));

            seq.Insert(time + 1.0f, uiAnimator.CreateMove(west, west.anchoredPosition3D, 0.0f, 0.5f, UIAnimator.AnimationType.In, UIAnimator.MoveDirection.Right, Ease.OutBack));
            // The hold is appended after the last tween ends, so the callback fires waitDuration
            // after the whole intro.
            seq.AppendInterval(waitDuration);

            seq.OnComplete(() => onComplete?.Invoke());
        }

        private Sequence MoveCard(RectTransform target)
        {
            var seq = DOTween.Sequence();
            var position = target.anchoredPosition3D;
            // Captures the card's laid-out position and z rotation as targets. It then snaps the
            // card to startPosition with no rotation, so the sequence animates it back into the
            // layout.
            var rotation = target.eulerAngles.z;
            target.anchoredPosition3D = startPosition;
            target.rotation = Quaternion.identity;
            seq.Append(target.DOAnchorPos3D(position, duration));
            seq.Insert(0, target.DORotate(new Vector3(0, 0, rotation), duration));
            return seq;
        }
    }
}
