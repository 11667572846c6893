using AlroVia.GameKit.UI;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// A panel that slides in from, or out to, its move direction.
    /// </summary>
    public class UIPanel : UIBehaviour
    {
        [Inject]
        private UIAnimator uiAnimator;

        [SerializeField, Range(0f, 2f)]
        protected float duration;

        [SerializeField]
        private UIAnimator.MoveDirection moveDirection;

        [SerializeField]
        private Ease ease;

        /// <summary>
        /// position is where the panel rests; In starts it off screen at once.
        /// </summary>
        public Tweener CreateMove(Vector3 position, UIAnimator.AnimationType animationType)
        {
            return uiAnimator.CreateMove(RectTransform, position, 0f, duration, animationType, moveDirection, ease);
        }
    }
}
