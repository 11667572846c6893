using AlroVia.GameKit.UI;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// A strip of buttons that slides off screen to its move direction while a dialog is open and
    /// back to where it rested when shown.
    /// </summary>
    public class UIButtonsSlideOut : UIBehaviour
    {
        [Inject]
        private UIAnimator uiAnimator;

        [SerializeField, Range(0f, 2f)]
        private float duration;

        [SerializeField]
        private UIAnimator.MoveDirection moveDirection;

        [SerializeField]
        private Ease easeIn;

        [SerializeField]
        private Ease easeOut;

        private Vector3 shownPosition;

        public void Awake()
        {
            shownPosition = RectTransform.anchoredPosition3D;
        }

        public void Show()
        {
            uiAnimator.CreateMove(RectTransform, shownPosition, 0f, duration, UIAnimator.AnimationType.In, moveDirection, easeIn);
        }

        public void Hide()
        {
            uiAnimator.CreateMove(RectTransform, shownPosition, 0f, duration, UIAnimator.AnimationType.Out, moveDirection, easeOut);
        }
    }
}
