/*
 * A vertical scroll list holding the pieces that are not on the table. While a piece is dragged
 * over it, VirtualInsert adds a placeholder child at the slot under the piece and moves it as the
 * piece moves. Insert then drops the piece into that slot and recomputes the content height, the
 * per-child scroll positions used by Goto, and the piece bounds. The viewport's world box, taken
 * in Start, is what visibility and slot checks compare pieces against. Update eases the content
 * toward a target set by Goto.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit.UI;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    public class JigsawTray : MonoBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;
        /// <summary>
        /// Tray pieces and the placeholder are shrunk to this fraction; a piece picked from the
        /// tray resets itself to 1.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float scale;
        /// <summary>
        /// Lerp factor per second in Update; larger values close the gap faster.
        /// </summary>
        [SerializeField] private float speed;

        public Bounds Bounds => bounds;

        private static readonly ILogger log = Debug.unityLogger;

        private bool fastSwipe;
        private bool fastSwipeTimer;
        private bool isLerping;
        private int fastSwipeCounter;
        private Vector3 lerpTarget;
        private int currentIndex;
        /// <summary>
        /// Sibling slot of the placeholder, reused by Insert as the piece's slot.
        /// </summary>
        private int virtualIndex;
        private Bounds bounds;
        /// <summary>
        /// The piece currently hovering over the tray, or null.
        /// </summary>
        private JigsawPiece virtualPiece;
        private RectTransform virtualSpace;
        /// <summary>
        /// Content local positions that bring each child's top into view, plus one entry for the
        /// end, filled by UpdatePositions and read by Goto.
        /// </summary>
        private readonly List<Vector3> positions = new List<Vector3>();

        public void Start()
        {
            // The viewport box is measured only here; the other UpdateBounds calls refresh piece
            // bounds, not this one.
            bounds = scrollRect.viewport.GetWorldBounds();
            log.Log($"viewport {scrollRect.viewport.rect}");
        }

        public void ForceUpdateBounds()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
            UpdateBounds();
        }

        /// <summary>
        /// A new piece starts hovering, while the tracked piece only moves its placeholder. Leaving
        /// matters only for the tracked piece, which returns to the OnTable state and loses its
        /// placeholder.
        /// </summary>
        public void VirtualInsert(JigsawPiece piece, bool isOver)
        {
            if (isOver)
            {
                if (virtualPiece is null || virtualPiece != piece)
                {
                    OnEnter(piece);
                }
                else
                {
                    OnMove(piece);
                }
            }
            else
            {
                if (virtualPiece == piece)
                {
                    piece.SetState(JigsawPiece.States.OnTable);
                    OnExit();
                }
            }
        }

        /// <summary>
        /// The OverTray state is set first, so releasing now goes to onAddToTray. The layout is
        /// rebuilt before the slot is computed so child bounds match the current scroll.
        /// </summary>
        private void OnEnter(JigsawPiece piece)
        {
            log.Log($"{name}.{nameof(OnEnter)} {piece}");
            piece.SetState(JigsawPiece.States.OverTray);
            virtualPiece = piece;
            ForceUpdateBounds();
            virtualIndex = GetIndex(piece);
            log.Log($"index {virtualIndex}");
            AddVirtualSpace(piece.RectTransform.sizeDelta);
        }

        /// <summary>
        /// Touches the hierarchy only when the slot changes, not every frame.
        /// </summary>
        private void OnMove(JigsawPiece piece)
        {
            var current = GetIndex(piece);

            if (virtualIndex == current)
            {
                return;
            }

            virtualIndex = current;
            virtualSpace.SetSiblingIndex(virtualIndex);
        }

        private void OnExit()
        {
            log.Log($"{name}.{nameof(OnExit)}");
            virtualPiece = null;
            RemoveVirtualSpace();
        }

        /// <summary>
        /// Returns the list position of the first visible tray piece that the dragged piece
        /// overlaps, or -1 when none does.
        /// </summary>
        private int GetIndex(JigsawPiece piece)
        {
            var pieces = GetAllPieces();

            foreach (var other in pieces.Where((p)=>bounds.Intersects(p.Bounds)).ToList())
            {
                if (piece.Bounds.Intersects(other.Bounds))
                {
                    return pieces.IndexOf(other);
                }
            }

            return -1;
        }

        /// <summary>
        /// Pieces come back in hierarchy order, so list positions follow sibling order.
        /// </summary>
        private List<JigsawPiece> GetAllPieces()
        {
            return scrollRect.content.GetComponentsInChildren<JigsawPiece>()
                .ToList();
        }

        /// <summary>
        /// Partial overlap with the viewport counts as visible.
        /// </summary>
        public List<JigsawPiece> GetVisiblePieces()
        {
            return GetAllPieces()
                .Where((p) => bounds.Intersects(p.Bounds))
                .ToList();
        }

        public bool GetIsVisibleInTray(JigsawPiece piece)
        {
            return GetVisiblePieces().Contains(piece);
        }

        private void AddVirtualSpace(Vector2 size)
        {
            // A bare RectTransform without JigsawPiece, so the piece queries ignore it while it
            // still takes space among the children.
            virtualSpace = new GameObject("vspace", typeof(RectTransform)).GetComponent<RectTransform>();
            virtualSpace.SetParent(scrollRect.content);
            virtualSpace.SetSiblingIndex(virtualIndex);
            virtualSpace.sizeDelta = size;
            virtualSpace.localPosition = Vector3.zero;
            virtualSpace.localScale = new Vector3(scale, scale, scale);
        }

        private void RemoveVirtualSpace()
        {
            // DestroyImmediate takes it out of the hierarchy at once; Destroy waits until the end
            // of the frame, so the layout rebuild in Insert would still count it.
            DestroyImmediate(virtualSpace.gameObject);
            virtualSpace = null;
        }

        /// <summary>
        /// OnExit removes the placeholder but keeps virtualIndex, so the piece takes the slot the
        /// placeholder held. A placeholder must exist, so Insert follows a hover that VirtualInsert
        /// started.
        /// </summary>
        public void Insert(JigsawPiece piece)
        {
            OnExit();
            Add(piece);
            piece.transform.SetSiblingIndex(virtualIndex);
            UpdateContentSize();
            UpdatePositions();
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
            UpdateBounds();
        }

        /// <summary>
        /// Only reparents, scales and sets the state; it does not resize the content or recompute
        /// positions the way Insert does.
        /// </summary>
        public void Add(JigsawPiece piece)
        {
            piece.Tray = this;
            piece.SetState(JigsawPiece.States.InTray);
            piece.transform.SetParent(scrollRect.content);
            piece.transform.localPosition = Vector3.zero;
            piece.transform.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>
        /// Only switches the state; the piece stays under the content until something reparents it.
        /// </summary>
        public void Remove(JigsawPiece piece)
        {
            piece.SetState(JigsawPiece.States.OnTable);
        }

        /// <summary>
        /// Sums the unscaled child heights but never goes below the viewport height. Example: three
        /// children 200 high in a 500 viewport give 600, and a single child gives 500.
        /// </summary>
        public void UpdateContentSize()
        {
            var height = 0f;

            for (var i = 0; i < scrollRect.content.childCount; i++)
            {
                var child = scrollRect.content.GetChild(i);
                var rectTransform = child.GetComponent<RectTransform>();
                height += rectTransform.sizeDelta.y;
            }

            scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x,
                Mathf.Max(height, scrollRect.viewport.rect.height));
        }

        /// <summary>
        /// Scrolls to each child's top in turn, records the resulting content position, then
        /// restores the scroll. A child whose top sits at height h maps to 1 - h / content height.
        /// With three 200-high children, that gives 1, 0.667 and 0.333, plus 0 for the end.
        /// </summary>
        public void UpdatePositions()
        {
            var start = scrollRect.verticalNormalizedPosition;
            positions.Clear();
            var viewHeight = scrollRect.content.sizeDelta.y;
            var height = 0f;
            var count = scrollRect.content.childCount;

            for (var i = 0; i < count; ++i)
            {
                var child = scrollRect.content.GetChild(i);
                var rectTransform = child.GetComponent<RectTransform>();
                scrollRect.verticalNormalizedPosition = 1f - (height / viewHeight);
                positions.Add(scrollRect.content.localPosition);
                height += rectTransform.sizeDelta.y;
            }

            scrollRect.verticalNormalizedPosition = 1f-(height / viewHeight);
            positions.Add(scrollRect.content.localPosition);
            log.Log($"scrollRect.verticalNormalizedPosition {scrollRect.verticalNormalizedPosition} scrollRect.content.localPosition {scrollRect.content.localPosition}");

            scrollRect.verticalNormalizedPosition = start;

            UpdateBounds();
        }

        private void UpdateBounds()
        {
            for (var i = 0; i < scrollRect.content.childCount; i++)
            {
                var child = scrollRect.content.GetChild(i);
                var jigsawPiece = child.GetComponent<JigsawPiece>();

                if (jigsawPiece != null)
                {
                    jigsawPiece.UpdateBounds();
                }
            }
        }

        /// <summary>
        /// Valid indices run from 0 to the child count, counting the end entry. An immediate call
        /// snaps; otherwise Update eases toward the target.
        /// </summary>
        public void Goto(int index, bool immediate)
        {
            if (immediate)
            {
                scrollRect.content.localPosition = positions[index];
            }
            else
            {
                isLerping = true;
                lerpTarget = positions[index];
            }
        }

        /// <summary>
        /// Each frame covers speed times deltaTime of the remaining gap, so speed 10 at 60 fps
        /// closes about a sixth per frame. Easing stops once within 0.005 units.
        /// </summary>
        public void Update()
        {
            if (isLerping)
            {
                scrollRect.content.localPosition = Vector3.Lerp(
                    scrollRect.content.localPosition,
                    lerpTarget,
                    speed * Time.deltaTime);

                if (Vector3.Distance(scrollRect.content.localPosition, lerpTarget) < 0.005f)
                {
                    isLerping = false;
                }
            }

            if (fastSwipeTimer)
            {
                fastSwipeCounter++;
            }
        }
    }
}
