using System;
using AlroVia.GameKit.UI;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// A view that opens by sliding in from its move direction and closes by sliding back out to
    /// it, raising an event before and after each. A closed view is destroyed.
    /// </summary>
    public class UICanvasGroup : CanvasGroupBehaviour
    {
        [Inject]
        protected UIAnimator uiAnimator;

        [Inject]
        protected UICanvas uiCanvas;

        [SerializeField, Range(0f, 2f)]
        protected float duration;

        [SerializeField]
        private UIAnimator.MoveDirection moveDirection;

        [SerializeField]
        private Ease easeIn;

        [SerializeField]
        private Ease easeOut;

        public event Action<UICanvasGroup> BeforeOpenEvent;
        public event Action<UICanvasGroup> AfterOpenEvent;
        public event Action<UICanvasGroup> BeforeCloseEvent;
        public event Action<UICanvasGroup> AfterCloseEvent;

        public float Duration => duration;

        public UIAnimator.MoveDirection MoveDirection => moveDirection;

        /// <summary>
        /// The view waits off screen through the delay; the before event fires when the slide
        /// starts.
        /// </summary>
        public void Open(float delay = 0f)
        {
            Move(Vector3.zero, delay, duration, OnBeforeOpen, OnAfterOpen, UIAnimator.AnimationType.In, moveDirection, easeIn);
        }

        public void Close()
        {
            Move(Vector3.zero, 0f, duration, OnBeforeClose, OnAfterClose, UIAnimator.AnimationType.Out, moveDirection, easeOut);
        }

        /// <summary>
        /// Slides the view after delay, calling onBegin when it starts to move and onComplete when
        /// it arrives. Without a duration the view's own is used.
        /// </summary>
        public void Move(Vector3 position, float delay = 0f, float? moveDuration = null, Action onBegin = null, Action onComplete = null,
            UIAnimator.AnimationType animationType = UIAnimator.AnimationType.In,
            UIAnimator.MoveDirection direction = UIAnimator.MoveDirection.Left, Ease ease = Ease.Linear)
        {
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            sequence.AppendCallback(() => onBegin?.Invoke());
            sequence.Append(uiAnimator.CreateMove(RectTransform, position, 0f, moveDuration ?? duration, animationType, direction, ease));
            sequence.OnComplete(() => onComplete?.Invoke());
        }

        protected virtual void OnBeforeOpen()
        {
            BeforeOpenEvent?.Invoke(this);
        }

        protected virtual void OnBeforeClose()
        {
            BeforeCloseEvent?.Invoke(this);
        }

        private void OnAfterOpen()
        {
            AfterOpenEvent?.Invoke(this);
        }

        private void OnAfterClose()
        {
            AfterCloseEvent?.Invoke(this);
            Destroy(gameObject);
        }
    }
}
