/*
 * A draggable UI jigsaw piece whose frame and pointer behaviour is swapped by SetState: each state
 * installs its own update, pointer-down and pointer-up handlers. The public Update and pointer
 * entry points run those handlers only while the piece is interactable and no tween is running.
 * The owner wires callbacks through SetCallbacks and SetGroupCallbacks, and those callbacks decide
 * tray membership, whole-group moves and whether two pieces may join. Init sets the sprites and
 * the solved (locked) position, and GetAdjacent records the neighbours whose bounds overlap. On
 * release, CheckCanGroup joins a neighbour when the two pieces' relative offset matches the solved
 * layout within attachDistance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using AlroVia.GameKit.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIBehaviour = AlroVia.GameKit.UI.UIBehaviour;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    public class JigsawPiece : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Each state decides which update, pointer-down and pointer-up handlers SetState installs.
        /// </summary>
        public enum States
        {
            InTray,
            OverTray,
            OnTable,
            InGroup
        }

        /// <summary>
        /// Largest gap, in anchored-position units, between the current and the solved offset of
        /// two pieces for CheckCanGroup to let them join.
        /// </summary>
        [SerializeField] private float attachDistance;
        [SerializeField] private Image background;
        [SerializeField] private Image mask;
        [SerializeField] private Image overlay;
        [SerializeField] private Image shadow;
        [SerializeField] private JigsawHint hint;

        public bool IsInteractable { get; set; }
        public JigsawGroup Group { get; set; }
        public JigsawTray Tray { get; set; }
        /// <summary>
        /// Anchored position of this piece in the solved picture, set by Init from the piece info
        /// plus the group offset.
        /// </summary>
        public Vector2 LockedPosition => lockedPosition;
        public Bounds Bounds => bounds;
        public List<JigsawPiece> Adjacent => adjacent;

        private JigsawHint hintClone;
        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Set on pointer down and cleared on pointer up; the update handlers move the piece only
        /// while it is true.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// True while a tween from either timed Move overload runs; Update and both pointer entry
        /// points ignore input until it clears.
        /// </summary>
        private bool isMoving;
        private States currentState;
        private Bounds bounds;
        private Vector2 lockedPosition;
        /// <summary>
        /// World offset from the pointer to the piece position, captured on pointer down, so the
        /// grab point stays under the cursor. Example: with the piece at (10,0) and the pointer at
        /// (12,1), the offset is (-2,-1); when the pointer later reaches (20,5), the piece moves to
        /// (18,4).
        /// </summary>
        private Vector3 offset;
        /// <summary>
        /// Measured in Init and reapplied by the immediate Move, which keeps the shadow aligned
        /// even after ReparentShadow moves it out from under the piece.
        /// </summary>
        private Vector3 shadowOffset;
        /// <summary>
        /// Neighbours found by GetAdjacent that have not yet been joined to this piece;
        /// UpdateGrouping removes an entry once the pair joins.
        /// </summary>
        private readonly List<JigsawPiece> adjacent = new List<JigsawPiece>();
        private Func<Bounds, bool> onPreMoveGroup;
        private Func<JigsawPiece, JigsawPiece, bool> onGroup;
        private Action<JigsawPiece> onOverTray;
        private Action<JigsawPiece, Vector3> onMove;
        private Action<JigsawPiece> onPlace;
        private Action<JigsawPiece, bool> onSelected;
        private Action<JigsawPiece> onDeselect;
        private Action<JigsawPiece> onAddToTray;
        private Action<JigsawPiece> onRemoveFromTray;
        private Action<PointerEventData> onPointerDown;
        private Action<PointerEventData> onPointerUp;
        private Action onUpdate;

        /// <summary>
        /// Each case overwrites only the delegates it names, and the rest keep the previous state's
        /// handlers. For example, InTray replaces only onPointerDown, and OverTray leaves
        /// onPointerDown unchanged.
        /// </summary>
        public void SetState(States state)
        {
            switch (state)
            {
                case States.InTray:
                    onPointerDown = OnPointerDownInTray;
                    break;
                case States.OverTray:
                    onUpdate = OnUpdateOverTray;
                    onPointerUp = OnPointerUpOverTray;
                    break;
                case States.OnTable:
                    onUpdate = OnUpdateOnTable;
                    onPointerDown = OnPointerDownOnTable;
                    onPointerUp = OnPointerUpOnTable;
                    break;
                case States.InGroup:
                    onUpdate = OnUpdateInGroup;
                    onPointerDown = OnPointerDownInGroup;
                    onPointerUp = OnPointerUpInGroup;
                    break;
            }

            currentState = state;
        }

        public void Update()
        {
            if (!IsInteractable || isMoving)
            {
                return;
            }

            onUpdate?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!IsInteractable || isMoving)
            {
                return;
            }

            log.Log($"OnPointerDown {name} state {currentState}");
            onPointerDown?.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!IsInteractable || isMoving)
            {
                return;
            }

            log.Log($"OnPointerUp {name} state {currentState}");
            onPointerUp?.Invoke(eventData);
        }

        /// <summary>
        /// While dragging, projects the mouse onto the piece's rect plane through the main camera
        /// and follows it. The move is skipped when the projection fails, but onOverTray is still
        /// called every frame so the owner can track hover over the tray.
        /// </summary>
        private void OnUpdateOverTray()
        {
            if (isDragging)
            {
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform,
                    Input.mousePosition,
                    Camera.main, out var result))
                {
                    Move(result + offset);
                }

                onOverTray.Invoke(this);
            }
        }

        /// <summary>
        /// Same drag as over the tray; reporting through onOverTray lets the owner notice when a
        /// piece dragged on the table reaches the tray again.
        /// </summary>
        private void OnUpdateOnTable()
        {
            if (isDragging)
            {
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform,
                    Input.mousePosition,
                    Camera.main, out var result))
                {
                    Move(result + offset);
                }

                onOverTray.Invoke(this);
            }
        }

        /// <summary>
        /// Moves the whole group. The step from the current position to the target is applied to
        /// the group's bounds, and onPreMoveGroup decides whether those shifted bounds are allowed.
        /// Only then is onMove told first, so the other members can follow, before this piece moves
        /// and the group bounds refresh.
        /// </summary>
        private void OnUpdateInGroup()
        {
            if (isDragging && RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform,
                Input.mousePosition,
                Camera.main, out var result))
            {
                var target = result + offset;
                var delta = target - RectTransform.position;
                var canMove = onPreMoveGroup?.Invoke(Group.GetBounds(new Vector3(delta.x, delta.y)));

                if (canMove.Value)
                {
                    onMove?.Invoke(this, target);
                    Move(target);
                    Group.UpdateBounds();
                }
            }
        }

        /// <summary>
        /// Passes false to onSelected, where the table and group pick-ups pass true. It resets the
        /// scale the tray applied and calls SetCenterMiddle before the grab offset is measured.
        /// onRemoveFromTray runs last, after dragging has started.
        /// </summary>
        private void OnPointerDownInTray(PointerEventData eventData)
        {
            onSelected?.Invoke(this, false);
            isDragging = true;
            transform.localScale = Vector3.one;
            RectTransform.SetCenterMiddle();

            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform,
                Input.mousePosition,
                Camera.main, out var result))
            {
                offset = RectTransform.position - result;
            }

            onRemoveFromTray?.Invoke(this);
        }

        private void OnPointerDownOnTable(PointerEventData eventData)
        {
            onSelected?.Invoke(this, true);
            isDragging = true;

            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform,
                Input.mousePosition,
                Camera.main, out var result))
            {
                offset = RectTransform.position - result;
            }
        }

        private void OnPointerDownInGroup(PointerEventData eventData)
        {
            onSelected?.Invoke(this, true);
            isDragging = true;

            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform,
                Input.mousePosition,
                Camera.main, out var result))
            {
                offset = RectTransform.position - result;
            }
        }

        /// <summary>
        /// Dropping over the tray hands the piece back through onAddToTray, with no grouping check.
        /// </summary>
        private void OnPointerUpOverTray(PointerEventData eventData)
        {
            isDragging = false;
            onAddToTray?.Invoke(this);
        }

        /// <summary>
        /// onPlace runs first, then CheckCanGroup with the final position, then onDeselect. onPlace
        /// is set only by SetGroupCallbacks, so without it nothing is placed before grouping.
        /// </summary>
        private void OnPointerUpOnTable(PointerEventData eventData)
        {
            isDragging = false;
            onPlace?.Invoke(this);
            CheckCanGroup();
            onDeselect?.Invoke(this);
        }

        private void OnPointerUpInGroup(PointerEventData eventData)
        {
            isDragging = false;
            onPlace?.Invoke(this);
            CheckCanGroup();
            onDeselect?.Invoke(this);
        }

        /// <summary>
        /// index is zero-based, and the name adds one and pads to two digits, so index 4 gives
        /// "jigsaw05".
        /// </summary>
        public void Init(JigsawPieceInfo jigsawPieceInfo, Vector2 groupOffset, Sprite backgroundSprite, int index)
        {
            name = $"jigsaw{index + 1:00}";
            mask.sprite = jigsawPieceInfo.MaskSprite;
            shadow.sprite = jigsawPieceInfo.ShadowSprite;
            overlay.sprite = jigsawPieceInfo.OverlaySprite;
            background.sprite = backgroundSprite;
            hint.Setup(jigsawPieceInfo.HintSprite);
            hint.gameObject.SetActive(false);
            var pos = jigsawPieceInfo.Position + groupOffset;
            lockedPosition = pos;
            // The shared picture is shifted by minus the piece's position, so the part behind this
            // mask matches the solved image. A piece at (100,50) draws the background at
            // (-100,-50).
            background.GetComponent<RectTransform>().anchoredPosition = -pos;
            mask.SetNativeSize();
            shadow.SetNativeSize();
            overlay.SetNativeSize();
            shadowOffset = shadow.transform.position - RectTransform.position;
            // The piece rect takes the mask's native size, so its bounds and raycast area follow
            // the cut-out.
            RectTransform.sizeDelta = mask.rectTransform.sizeDelta;
            RectTransform.anchoredPosition = pos;
            // Raycasts hit only where the mask or overlay pixels are at least half opaque, so
            // transparent corners of the sprite don't catch clicks.
            mask.alphaHitTestMinimumThreshold = 0.5f;
            overlay.alphaHitTestMinimumThreshold = 0.5f;
            UpdateBounds();
            ShowShadow(false);
        }

        /// <summary>
        /// Shows the piece's own hint and a copy placed under parent at the given anchored
        /// position; the copy is tracked in hintClone.
        /// </summary>
        public void ShowHint(Transform parent, Vector2 position)
        {
            // A clone from an earlier hint is removed first, so only one is left to clear.
            ClearHint();
            hint.gameObject.SetActive(true);
            hint.ShowHint(true);
            hintClone = Instantiate(hint, parent);
            hintClone.RectTransform.anchoredPosition = position;
            hintClone.ShowHint(true);
        }

        /// <summary>
        /// Returns early when there is no clone, and in that case the piece's own hint is also left
        /// as it is.
        /// </summary>
        public void ClearHint()
        {
            if (hintClone == null)
            {
                return;
            }

            hint.ShowHint(false);
            hint.gameObject.SetActive(false);
            hintClone.ShowHint(false);
            Destroy(hintClone.gameObject);
            hintClone = null;
        }

        /// <summary>
        /// Once reparented, the shadow no longer follows the piece through the hierarchy; only the
        /// immediate Move keeps it at shadowOffset.
        /// </summary>
        public void ReparentShadow(Transform parent)
        {
            shadow.transform.SetParent(parent);
        }

        public void ShowShadow(bool isEnabled)
        {
            shadow.gameObject.SetActive(isEnabled);
        }

        public void SetGroupCallbacks(Action<JigsawPiece, Vector3> onMoveAction, Action<JigsawPiece> onPlaceAction)
        {
            onMove = onMoveAction;
            onPlace = onPlaceAction;
        }

        /// <summary>
        /// onOverTray is invoked without a null check while dragging, so it has to be supplied
        /// before any drag on the tray or table.
        /// </summary>
        public void SetCallbacks(
            Func<JigsawPiece, JigsawPiece, bool> onGroupAction,
            Func<Bounds, bool> onPreMoveGroupAction,
            Action<JigsawPiece> onOverTrayAction,
            Action<JigsawPiece> onDeselectAction,
            Action<JigsawPiece, bool> onSelectedAction,
            Action<JigsawPiece> onAddToTrayAction,
            Action<JigsawPiece> onRemoveFromTrayAction)
        {
            onGroup = onGroupAction;
            onPreMoveGroup = onPreMoveGroupAction;
            onOverTray = onOverTrayAction;
            onDeselect = onDeselectAction;
            onSelected = onSelectedAction;
            onAddToTray = onAddToTrayAction;
            onRemoveFromTray = onRemoveFromTrayAction;
        }

        /// <summary>
        /// True only while other is still listed as a neighbour that has not been joined.
        /// </summary>
        public bool GetCanBeGrouped(JigsawPiece other)
        {
            return adjacent.Contains(other);
        }

        /// <summary>
        /// Compares current bounds, so it gives solved-layout neighbours only when called with
        /// pieces at their locked positions. It appends without clearing the list.
        /// </summary>
        public void GetAdjacent(IEnumerable<JigsawPiece> others)
        {
            foreach (var other in others)
            {
                if (other == this)
                {
                    continue;
                }

                if (GetIsNotAdjacent(other))
                {
                    continue;
                }

                adjacent.Add(other);
            }

            foreach (var piece in adjacent)
            {
                log.Log($"{name} adjacent {piece.name}");
            }
        }

        /// <summary>
        /// Pieces whose bounds don't overlap are not neighbours. An overlapping piece is also
        /// rejected when it lies wholly to one side of this piece's centre in x and wholly above or
        /// below it in y, which is a corner touch. Example: with this piece centred at (0,0) and
        /// both 100 wide, one at (90,90) is rejected, since its min 40 exceeds 0 on both axes. One
        /// at (90,0) spans y from -50 to 50 and counts as a neighbour.
        /// </summary>
        public bool GetIsNotAdjacent(JigsawPiece other)
        {
            if (other.bounds.Intersects(bounds) == false)
            {
                return true;
            }

            if (other.bounds.max.x < bounds.center.x || other.bounds.min.x > bounds.center.x)
            {
                if (other.bounds.min.y > bounds.center.y || other.bounds.max.y < bounds.center.y)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when there is no CanvasGroup, so callers must check before chaining on the
        /// tween.
        /// </summary>
        public Tweener Fadeout(float duration)
        {
            var group = GetComponent<CanvasGroup>();

            if (group != null)
            {
                return group.DOFade(0, duration);
            }

            return null;
        }

        /// <summary>
        /// Immediate world-space move; the shadow and bounds are refreshed so the grouping and tray
        /// checks see the new place.
        /// </summary>
        public void Move(Vector3 position)
        {
            RectTransform.position = position;
            shadow.transform.position = RectTransform.position + shadowOffset;
            UpdateBounds();
        }

        /// <summary>
        /// Tweens the anchored position over one second with an elastic ease. Input is blocked
        /// until it completes. Neither the shadow nor the bounds are updated by this tween.
        /// </summary>
        public void Move(Vector3 targetPosition, Action onComplete)
        {
            isMoving = true;
            RectTransform.DOAnchorPos3D(targetPosition, 1f)
                .SetEase(Ease.OutElastic)
                .OnComplete(() =>
                {
                    isMoving = false;
                    onComplete?.Invoke();
                });
        }

        /// <summary>
        /// Same as above but with the given duration and the default ease; the tween is returned so
        /// the caller can chain or wait on it.
        /// </summary>
        public Tweener Move(Vector3 targetPosition, float duration)
        {
            isMoving = true;
            return RectTransform.DOAnchorPos3D(targetPosition, duration)
                .OnComplete(() => { isMoving = false; });
        }

        public void UpdateBounds()
        {
            bounds = mask.rectTransform.GetWorldBounds();
        }

        /// <summary>
        /// Iterates backwards because a successful join removes the current entry from adjacent;
        /// forward iteration would skip the next neighbour.
        /// </summary>
        public void CheckCanGroup()
        {
            for (var i = adjacent.Count - 1; i >= 0; --i)
            {
                var other = adjacent[i];

                if (GetIsNotAdjacent(other))
                {
                    continue;
                }

                // delta1 is the current offset between the pieces and delta2 the solved one, so
                // the result ignores where the pair sits on the table. Example: solved (100,0) and
                // current (104,-3) give a distance of 5, which joins if attachDistance is at least
                // 5.
                var delta1 = RectTransform.anchoredPosition - other.RectTransform.anchoredPosition;
                var delta2 = lockedPosition - other.lockedPosition;
                var distance = Vector2.Distance(delta1, delta2);
                var isWithinDistance = distance <= attachDistance;

                log.Log($"distance {distance} delta1 {delta1} delta2 {delta2} other {other.name} attach {isWithinDistance}");

                // then check if the pieces are close enough to snap together
                if (isWithinDistance)
                {
                    var canGroup = onGroup?.Invoke(this, other);

                    if (canGroup.Value)
                    {
                        // Both sides drop each other so the pair is not tested again.
                        UpdateGrouping(other);
                        other.UpdateGrouping(this);
                    }
                }
            }
        }

        private void UpdateGrouping(JigsawPiece other)
        {
            adjacent.Remove(other);
        }
    }
}
