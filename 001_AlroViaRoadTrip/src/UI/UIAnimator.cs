using DG.Tweening;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// Builds the move and scale tweens the views slide and pop with. A move direction names the
    /// side of the canvas the element sits off screen at, so In comes from that side and Out leaves
    /// to it.
    /// </summary>
    public class UIAnimator : MonoBehaviour
    {
        public enum AnimationType
        {
            In,
            Out
        }

        public enum MoveDirection
        {
            Left,
            Right,
            Up,
            Down
        }

        /// <summary>
        /// Up scales between zero and the given scale.
        /// </summary>
        public enum ScaleDirection
        {
            Up
        }

        [Inject]
        private UICanvas uiCanvas;

        /// <summary>
        /// The opposite side, e.g. Left gives Right.
        /// </summary>
        public static MoveDirection Reverse(MoveDirection moveDirection)
        {
            switch (moveDirection)
            {
                case MoveDirection.Left:
                    return MoveDirection.Right;
                case MoveDirection.Right:
                    return MoveDirection.Left;
                case MoveDirection.Up:
                    return MoveDirection.Down;
                default:
                    return MoveDirection.Up;
            }
        }

        /// <summary>
        /// In puts the target off screen at once, so it stays hidden through the delay, then moves
        /// it to position; Out moves it from where it is to off screen.
        /// </summary>
        public Tweener CreateMove(RectTransform target, Vector3 position, float delay, float duration, AnimationType animationType, MoveDirection moveDirection, Ease ease)
        {
            var offScreen = position + GetOffset(moveDirection);
            if (animationType == AnimationType.In)
            {
                target.anchoredPosition3D = offScreen;
                return target.DOAnchorPos3D(position, duration).SetDelay(delay).SetEase(ease);
            }
            return target.DOAnchorPos3D(offScreen, duration).SetDelay(delay).SetEase(ease);
        }

        /// <summary>
        /// In starts the target at zero scale at once and grows it to scale; Out shrinks it to zero.
        /// </summary>
        public Tweener CreateScale(RectTransform target, Vector3 scale, float delay, float duration, AnimationType animationType, ScaleDirection scaleDirection, Ease ease)
        {
            if (animationType == AnimationType.In)
            {
                target.localScale = Vector3.zero;
                return target.DOScale(scale, duration).SetDelay(delay).SetEase(ease);
            }
            return target.DOScale(Vector3.zero, duration).SetDelay(delay).SetEase(ease);
        }

        /// <summary>
        /// One whole canvas width or height towards the side, e.g. Left on a 2560 wide canvas gives
        /// x -2560.
        /// </summary>
        private Vector3 GetOffset(MoveDirection moveDirection)
        {
            var rect = uiCanvas.Rect;
            switch (moveDirection)
            {
                case MoveDirection.Left:
                    return new Vector3(-rect.width, 0f, 0f);
                case MoveDirection.Right:
                    return new Vector3(rect.width, 0f, 0f);
                case MoveDirection.Up:
                    return new Vector3(0f, rect.height, 0f);
                default:
                    return new Vector3(0f, -rect.height, 0f);
            }
        }
    }
}
