/*
 * Shows a looping hint for one solver move: a copy of a block's highlight image fades in at the
 * block, slides to the destination cell and fades out, while a faint clone of the same image marks
 * the destination. Setup builds both and starts the loop; Clear needs Setup to have run, since it
 * fades and destroys the destination clone and then this object.
 */
using DG.Tweening;
using AlroVia.RoadTrip.MiniGames.BlockSlide.Solver;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide
{
    public class HintBlock : MonoBehaviour
    {
        // ***********************************
        [SerializeField] private Image block;
        /// <summary>
        /// Fade and move durations are in seconds; alpha is the peak opacity of both hint images.
        /// </summary>
        [SerializeField, Range(0, 1)] private float fadeDuration;
        [SerializeField, Range(0, 1)] private float moveDuration;
        [SerializeField, Range(0, 1)] private float alpha;

        // ***********************************
        private Sequence sequence;
        /// <summary>
        /// Clone of the source block's highlight image, created in Setup and destroyed in Clear.
        /// </summary>
        private GameObject destinationBlock;


        // ***********************************
        public void OnDestroy()
        {
            // Kill(false) stops the loop without jumping it to its end state, so no tween keeps
            // running on a destroyed object.
            if (sequence?.active ?? false)
                sequence.Kill(false);
        }

        /// <summary>
        /// getPosition maps a block and a target row and column to a local position; direction and
        /// distance describe the move to show.
        /// </summary>
        public void Setup(Block sourceBlock, Solver.Block.Direction direction, int distance, Func<Block, int, int, Vector3> getPosition)
        {
            this.transform.localPosition = sourceBlock.transform.localPosition;
            SetBlock(sourceBlock.Over);
            CreateDestinationBlock(sourceBlock, direction, distance, getPosition);

            // A repeated Setup replaces the running loop instead of stacking a second one.
            if (sequence?.active ?? false)
                sequence.Kill(false);

            sequence = DOTween.Sequence();
            // Each pass fades the hint up from 0 to alpha, slides it to the destination, then
            // fades it out, and the loop restarts it at the block.
            sequence.Append(block.DOFade(alpha, fadeDuration).From(0, true));
            sequence.Append(this.transform.DOLocalMove(destinationBlock.transform.localPosition, moveDuration));
            sequence.Append(block.DOFade(0, fadeDuration));

            sequence.SetLoops(-1);// loops forever
        }

        public void Clear()
        {
            if (sequence?.active ?? false)
                sequence.Kill(false);

            // The destination fade is neither killed nor awaited; destruction waits only on the
            // hint image's fade.
            destinationBlock.GetComponent<Image>().DOFade(0, fadeDuration);

            block.DOFade(0, fadeDuration).OnComplete(() =>
                       {
                           Destroy(gameObject);
                           Destroy(destinationBlock);
                       });
        }

        // ***********************************
        private void CreateDestinationBlock(Block sourceBlock, Solver.Block.Direction direction, int distance, Func<Block, int, int, Vector3> getPosition)
        {
            // The clone shares the source block's parent and so its local coordinate space.
            destinationBlock = Instantiate(sourceBlock.Over.gameObject, sourceBlock.transform.parent);
            if (destinationBlock != null)
            {
                destinationBlock.SetActive(true);
                var image = destinationBlock.GetComponent<UnityEngine.UI.Image>();
                var color = image.color;
                // Starts invisible and as first sibling, behind the other blocks, then fades up to
                // alpha at the end.
                color.a = 0;
                image.color = color;
                image.rectTransform.SetAsFirstSibling();


                // Up adds to Row and Down subtracts, matching the solver's grid where row 0 is the
                // bottom; e.g. Up 2 from row 1 targets row 3.
                switch (direction)
                {
                    case Solver.Block.Direction.Up:
                        destinationBlock.transform.localPosition = getPosition(sourceBlock, sourceBlock.Row + distance, sourceBlock.Col);
                        break;
                    case Solver.Block.Direction.Down:
                        destinationBlock.transform.localPosition = getPosition(sourceBlock, sourceBlock.Row - distance, sourceBlock.Col);
                        break;
                    case Solver.Block.Direction.Left:
                        destinationBlock.transform.localPosition = getPosition(sourceBlock, sourceBlock.Row, sourceBlock.Col - distance);
                        break;
                    case Solver.Block.Direction.Right:
                        destinationBlock.transform.localPosition = getPosition(sourceBlock, sourceBlock.Row, sourceBlock.Col + distance);
                        break;
                }

                image.DOFade(alpha, fadeDuration);
            }
        }

        private void SetBlock(Image source)
        {
            // Sprite, anchored position and size are copied so the hint matches the source's
            // highlight image.
            block.sprite = source.sprite;
            block.rectTransform.anchoredPosition = source.rectTransform.anchoredPosition;
            block.rectTransform.sizeDelta = source.rectTransform.sizeDelta;
        }
    }
}
