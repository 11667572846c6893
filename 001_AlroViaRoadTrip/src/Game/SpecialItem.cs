/*
 * Item variant that, when found, moves to the front layer, disables its Animator and plays a
 * DOTween sequence of a punch scale followed by a move to the world origin. When the sequence
 * completes it raises ShowSpecialItemEvent, passing itself to subscribers. The overload taking a
 * trail prefab and parent only calls the base's found-complete handler.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Game
{
    public class SpecialItem : Item
    {
        [SerializeField]
        private Image icon = default;

        [SerializeField, Range(0f, 2f)]
        private float moveInDuration = default;

        [SerializeField, Range(0f, 2f)]
        private float moveOutDuration = default;

        [SerializeField, Range(0f, 2f)]
        private float rotationDuration = default;

        [SerializeField, Range(0f, 2f)]
        private float scaleDuration = default;

        [SerializeField, Range(0f, 2f)]
        private float fadeDuration = default;
        
        [SerializeField, Range(0f, 1f)]
        private float fadeOutDuration = default;

        [SerializeField]
        private Vector3 punchScale = default;

        [SerializeField, Range(0f, 1f)]
        private float punchDuration = default;


        public event Action<SpecialItem> ShowSpecialItemEvent;

        public override void ShowFound()
        {
            itemBase.MoveToFrontLayer();
            GetComponent<Animator>().enabled = false;
            var sequence = DOTween.Sequence();
            sequence.Append(transform.DOPunchScale(punchScale, punchDuration, 1, 1f));
            // Append chains steps, so the move starts only after the punch ends.
            sequence.Append(transform.DOMove(Vector3.zero, moveInDuration));
            sequence.OnComplete(OnShowSpecialItemEvent);
        }

        public void ShowFound(GameObject trailPrefab, RectTransform parent)
        {
            itemBase.OnFoundComplete();
        }

        /// <summary>
        /// Virtual so subclasses can change how the event is raised; it does nothing when there are
        /// no subscribers.
        /// </summary>
        protected virtual void OnShowSpecialItemEvent()
        {
            ShowSpecialItemEvent?.Invoke(this);
        }
    }
}
