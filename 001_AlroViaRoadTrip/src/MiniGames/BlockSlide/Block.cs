/*
 * Presents one sliding block of the puzzle as a UI element with a 2D collider and lets the player
 * drag it along its own axis. Every physics step casts rays outward from the collider's two ends
 * along that axis and keeps the latest hits. A drag past the jitter threshold raises DragEvent
 * with the drag direction and the hit on that side, and the listener decides how far to go and
 * calls Move. Setup must run first so the shadow offset exists before ResetBlock or Move
 * reposition the shadow. Row and Col are written from outside and only read here.
 */
using System;
using System.Collections;
using DG.Tweening;
using AlroVia.GameKit.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Direction = AlroVia.RoadTrip.MiniGames.BlockSlide.Solver.Block.Orientation;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide
{
    public class Block : UIBehaviour
    {
        /// <summary>
        /// Carries this block, a unit direction along the block's axis and the most recent raycast
        /// hit on that side of the block.
        /// </summary>
        public event Action<Block, Vector2, RaycastHit2D> DragEvent;

        private Coroutine moveCoroutine;
        private RectTransform rectTransform;

        /// <summary>
        /// World-space offset from the block to its shadow, taken in Setup and reapplied whenever
        /// the block is placed or tweened.
        /// </summary>
        private Vector3 shadowOffset;
        /// <summary>
        /// Screen-space mouse position at press; OnMouseDrag measures the whole drag from here, not
        /// frame to frame.
        /// </summary>
        private Vector3 pressPosition;

        // drag *******************************
        private Vector2 originR, originL, originT, originB;

        // ray
        private Vector3 rayL, rayR, rayT, rayB;

        // raycast
        private RaycastHit2D raycastL;
        /// <summary>
        /// Protected so Key can read what lies to the right of the block.
        /// </summary>
        protected RaycastHit2D raycastR;
        private RaycastHit2D raycastT, raycastB;

        // bounds
        private Bounds bounds;
        //*************************************

        [SerializeField] private Image shadow;
        [SerializeField] private Image normal;
        [SerializeField] private Image over;
        [SerializeField] private Direction direction;
        /// <summary>
        /// Cells covered, 1 to 3; only Width counts as length for a horizontal block and only
        /// Height for a vertical one.
        /// </summary>
        [SerializeField, Range(1, 3)] private int width;
        [SerializeField, Range(1, 3)] private int height;

        // *****************************************************************
        public Image Over => over;
        // *****************************************************************
        public int Width => width;
        public int Height => height;
        public float PixelWidth => RectTransform.sizeDelta.x;
        public float PixelHeight => RectTransform.sizeDelta.y;
        public Direction Direction => this.direction;
        public bool IsInteractable { get; set; }
        public bool IsDragging { get; set; }
        public bool IsMoving { get; set; }
        public int Row { get; set; } = 0;
        public int Col { get; set; } = 0;

        /// <summary>
        /// Index of the last row covered: a vertical block at Row 2 with Height 3 gives 4, while a
        /// horizontal block spans one row so it equals Row.
        /// </summary>
        public int LastRow => direction == Direction.Vertical ? Row + Height - 1 : Row;
        public int LastCol => (direction == Direction.Horizontal) ? Col + Width - 1 : Col;

        // *****************************************************************
        public void Start()
        {
            ShowHighlight(false);
            // World-space bounds are captured once; FixedUpdate reuses their extents around the
            // current position, so the collider's size is assumed not to change afterwards.
            bounds = GetComponent<BoxCollider2D>().bounds;
        }

        public virtual void FixedUpdate()
        {
            var pos = transform.position;
            var x = pos.x;
            var y = pos.y;
            // Origins sit 0.01 units beyond each edge so the rays start outside the block's own
            // collider.
            originL = new Vector2(x + -(bounds.extents.x + 0.01f), y);
            originR = new Vector2(x + (bounds.extents.x + 0.01f), y);

            originT = new Vector2(x, y + (bounds.extents.y + 0.01f));
            originB = new Vector2(x, y - (bounds.extents.y + 0.01f));

            // Only the two ends along the block's axis are cast; the hits for the other axis keep
            // their previous values.
            if (direction == Direction.Horizontal)
            {
                raycastL = RayCast(originL, Vector2.left, ref rayL);
                raycastR = RayCast(originR, Vector2.right, ref rayR);
            }
            else
            {
                raycastT = RayCast(originT, Vector2.up, ref rayT);
                raycastB = RayCast(originB, Vector2.down, ref rayB);
            }

            if (direction == Direction.Horizontal)
            {
                // Draws the rays for debugging only; it has no effect on play.
                Debug.DrawRay(originL, rayL, Color.red);
                Debug.DrawRay(originR, rayR, Color.red);
            }
            else
            {
                Debug.DrawRay(originT, rayT, Color.red);
                Debug.DrawRay(originB, rayB, Color.red);
            }
        }

        /// <summary>
        /// Casts with no distance limit and returns the hit; the ray vector used for drawing is
        /// updated only on a hit, so a miss keeps its previous value.
        /// </summary>
        private static RaycastHit2D RayCast(Vector2 origin, Vector2 dir, ref Vector3 ray)
        {
            var raycast = Physics2D.Raycast(origin, dir);
            if (raycast.collider != null)
                ray = raycast.point - origin;

            return raycast;
        }

        public void OnMouseDown()
        {
            // Presses are ignored while the block is animating or not interactable.
            if (IsMoving || !IsInteractable) return;
            pressPosition = Input.mousePosition;
        }

        public void OnMouseDrag()
        {
            // Unity calls this every frame the mouse is held, so DragEvent can fire repeatedly
            // until IsMoving or IsInteractable stops it.
            if (IsMoving || !IsInteractable) return;
            var delta = Input.mousePosition - pressPosition;
            // Moves under 3 pixels are ignored as jitter; delta is measured from the press point.
            if (Vector3.Distance(Input.mousePosition, pressPosition) < 3) return;
            var x = delta.x;
            var y = delta.y;
            // The larger delta component picks the axis and a drag along the other axis is
            // dropped. Example: delta (10, 4) on a horizontal block raises Right, while on a
            // vertical block it raises nothing because the else branch only runs when |y| >= |x|.
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                if (direction == Direction.Horizontal)
                {
                    if (x > 0)
                    {
                        OnDragEvent(Vector2.right, raycastR);
                    }
                    else
                    {
                        OnDragEvent(Vector2.left, raycastL);
                    }
                }
            }
            else if (direction == Direction.Vertical)
            {
                if (y > 0)
                {
                    OnDragEvent(Vector2.up, raycastT);
                }
                else
                {
                    OnDragEvent(Vector2.down, raycastB);
                }
            }
        }

        public void OnMouseEnter()
        {
            if (!IsInteractable) return;
            ShowHighlight(true);
        }

        public void OnMouseExit()
        {
            if (!IsInteractable) return;
            ShowHighlight(false);
        }

        // ************************************************************************
        public void ResetBlock(Vector2 position)
        {
            // Puts the block back at a grid position and snaps the shadow to it using the offset
            // recorded by Setup.
            RectTransform.anchoredPosition = position;
            shadow.transform.position = this.transform.position + shadowOffset;
        }

        public void Setup(Vector2 position)
        {
            RectTransform.anchoredPosition = position;
            // The offset is taken after placing the block, in world space, and reused by
            // ResetBlock and MoveCoroutine.
            shadowOffset = shadow.transform.position - this.transform.position;
        }

        public void Move(Vector3 position, float time, Ease easing, Action onComplete)
        {
            // Stopping the earlier coroutine means its onComplete is never invoked; only the
            // latest move's callback runs.
            if (moveCoroutine != null)
                StopCoroutine(moveCoroutine);

            moveCoroutine = StartCoroutine(MoveCoroutine(position, time, easing, onComplete));
        }

        private IEnumerator MoveCoroutine(Vector3 end, float time, Ease easing, Action onComplete)
        {
            IsMoving = true;
            // The shadow is moved on every tween update because ReparentShadow may have taken it
            // out of the block's hierarchy.
            var t = this.transform.DOLocalMove(end, time).SetEase(easing).OnUpdate(() =>
            {
                shadow.transform.position = this.transform.position + shadowOffset;
            });

            yield return t.WaitForCompletion();
            // Snaps to the exact end position once the tween finishes.
            this.transform.localPosition = end;
            // The callback runs while IsMoving is still true, so drags stay blocked until it
            // returns.
            onComplete?.Invoke();
            IsMoving = false;
        }

        private void ShowHighlight(bool isOver)
        {
            // Exactly one of the normal and highlighted images is active at a time.
            normal.gameObject.SetActive(!isOver);
            Over.gameObject.SetActive(isOver);
        }

        protected virtual void OnDragEvent(Vector2 vector, RaycastHit2D raycast)
        {
            this.DragEvent?.Invoke(this, vector, raycast);
        }

        public void ReparentShadow(RectTransform grid)
        {
            // As first sibling under the grid the shadow draws behind every other child there;
            // from then on its position is kept by shadowOffset.
            shadow.transform.SetParent(grid);
            shadow.transform.SetAsFirstSibling();
        }

        /// <summary>
        /// A block named A at row 2, column 3 prints "A:2,3".
        /// </summary>
        public override string ToString()
            => $"{name}:{Row},{Col}";
    }
}
