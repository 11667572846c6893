/*
 * Drives one tile of the swap puzzle: a slice of a shared sprite that knows its home position and
 * locks once a move leaves it there. Hover and release input is ignored while the tile is
 * selected, moving, locked or not interactable; release raises SelectedEvent. Move runs a DOTween
 * coroutine, and when it ends the tile, its highlight and its shadow are placed at the target. If
 * that target equals Origin, the tile locks, fades its CanvasGroup to alpha and keeps its shadow
 * hidden.
 */
using System;
using System.Collections;
using DG.Tweening;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.MiniGames.TileSwap
{
    public class Tile : UIBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;
        private static readonly Color highlightColor = new Color(1f, 1f, 1f);

        public event Action<Tile> SelectedEvent;

        [SerializeField] private TextMeshProUGUI label;
        [SerializeField] private Image shadow;
        [SerializeField] private Image background;
        [SerializeField] private Image highlight;
        [SerializeField] private Image overlay;
        [SerializeField] private Image hint;
        [SerializeField] [Range(0f, 1f)] private float highlightDuration;
        [SerializeField] [Range(0f, 1f)] private float fadeDuration;
        [SerializeField] [Range(0f, 1f)] private float hintDuration;
        /// <summary>
        /// Opacity a locked tile fades to.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float alpha;

        /// <summary>
        /// Fetched in Start; a move that ends at Origin fades it, so the tile's object needs a
        /// CanvasGroup.
        /// </summary>
        private CanvasGroup canvasGroup;
        private Coroutine highlightCoroutine;
        private Coroutine moveCoroutine;
        /// <summary>
        /// Looping scale tween of the hint, held so that disabling the hint can stop it and reset
        /// the scale.
        /// </summary>
        private Tweener tweener;

        public int Col { get; set; }
        public int Row { get; set; }
        public bool IsMoving { get; set; }
        public bool IsSelected { get; set; }
        public bool IsLocked { get; set; }
        public bool IsInteractable { get; set; }
        /// <summary>
        /// Home position from Setup; ending a move on it locks the tile.
        /// </summary>
        public Vector2 Origin { get; set; }
        private Vector2 oldPosition;

        public void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public void OnMouseUp()
        {
            if (IsSelected || IsMoving || IsLocked || !IsInteractable)
            {
                return;
            }

            OnSelectedEvent();
        }

        public void OnMouseExit()
        {
            if (IsSelected || IsMoving || IsLocked || !IsInteractable)
            {
                return;
            }

            ClearHighlight();
        }

        public void ClearHighlight()
        {
            highlight.gameObject.SetActive(false);

            if (highlightCoroutine != null)
            {
                StopCoroutine(highlightCoroutine);
            }
        }

        public void OnMouseEnter()
        {
            if (IsSelected || IsMoving || IsLocked || !IsInteractable)
            {
                return;
            }

            highlight.gameObject.SetActive(true);

            if (highlightCoroutine != null)
            {
                StopCoroutine(highlightCoroutine);
            }

            highlightCoroutine = StartCoroutine(PulseHighlight());
        }

        /// <summary>
        /// Crops the slice the same way as the sliding tile and labels it with index. For a
        /// 2560-wide texture the scale is 1, so a tile at (500, 500) sized (250, 250) with zero
        /// offset crops a rect at (375, 375) sized (250, 250).
        /// </summary>
        public void Setup(Vector2 position, Sprite sprite, Vector2 offset, int index)
        {
            Origin = position;

            var pixelsPerUnit = 100f;
            var size = background.GetComponent<RectTransform>().sizeDelta;
            var halfSize = size / 2f;
            var scale = sprite.texture.width / 2560f;
            var calculatedPosition = (position + offset - halfSize) * scale;
            var rect = new Rect(calculatedPosition, size * scale);

            log.Log($"scale {scale} position {position} offset {offset} rect {rect}");
            background.sprite = Sprite.Create(sprite.texture, rect, new Vector2(0.5f, 0.5f), pixelsPerUnit);
            label.text = index.ToString();
        }

        public void ShowDebug(bool isDebug)
        {
            label.gameObject.SetActive(isDebug);
        }

        /// <summary>
        /// These move the shadow or highlight under another parent; MoveCoroutine still writes the
        /// tile's end position into their anchored positions after each move.
        /// </summary>
        public void ReparentShadow(RectTransform parent)
        {
            shadow.transform.SetParent(parent);
        }

        public void ReparentHighlight(RectTransform parent)
        {
            highlight.transform.SetParent(parent);
        }

        private void ShowShadow(bool isEnabled)
        {
            shadow.gameObject.SetActive(isEnabled);
        }

        public void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }

        /// <summary>
        /// Restarting stops the previous move coroutine and its tween, so only the latest
        /// destination and callback apply.
        /// </summary>
        public void Move(Vector3 endPosition, float time, Action onMoveComplete, Ease easing)
        {
            // Cleared before moving because the mouse handlers, exit included, return early while
            // IsMoving is set and could not clear the highlight.
            ClearHighlight();

            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
                // The stopped move's tween is killed too, so it cannot pull the tile back.
                RectTransform.DOKill();
            }

            moveCoroutine = StartCoroutine(MoveCoroutine(endPosition, time, onMoveComplete, easing));
        }

        private IEnumerator MoveCoroutine(Vector3 endPosition, float time, Action onMoveComplete, Ease easing)
        {
            IsMoving = true;
            // The shadow stays hidden during the move and comes back afterwards only if the tile
            // did not lock.
            ShowShadow(false);

            yield return RectTransform.DOAnchorPos3D(endPosition, time, true).SetEase(easing).WaitForCompletion();

            RectTransform.anchoredPosition = endPosition;
            // The highlight and shadow get the same anchored position as the tile so they follow
            // it to its new cell.
            highlight.rectTransform.anchoredPosition = endPosition;
            shadow.rectTransform.anchoredPosition = endPosition;
            IsMoving = false;
            // Uses Unity's Vector2 equality, which tolerates tiny float differences; a locked tile
            // then ignores every mouse handler.
            IsLocked = RectTransform.anchoredPosition == Origin;

            if (IsLocked)
            {
                // The fade runs on its own; the callback below does not wait for it.
                canvasGroup.DOFade(alpha, fadeDuration);
            }

            ShowShadow(!IsLocked);

            onMoveComplete?.Invoke();
        }

        /// <summary>
        /// Sets opaque white, then alternates fades to alpha 1 and 0, each over highlightDuration,
        /// until the coroutine is stopped; these tweens are not stored.
        /// </summary>
        private IEnumerator PulseHighlight()
        {
            highlight.color = highlightColor;

            while (true)
            {
                yield return highlight.DOFade(1f, highlightDuration).WaitForCompletion();
                yield return highlight.DOFade(0f, highlightDuration).WaitForCompletion();
            }
        }

        protected virtual void OnSelectedEvent()
        {
            SelectedEvent?.Invoke(this);
        }

        /// <summary>
        /// Enabling shows the hint and loops its scale between the current value and 0.8 forever
        /// (-1 loops, yoyo). Disabling hides the hint, kills the loop if it is playing, and puts
        /// the scale back to 1.
        /// </summary>
        public void ShowHint(bool isEnabled, float duration)
        {
            hint.gameObject.SetActive(isEnabled);

            if (isEnabled)
            {
                tweener = hint.rectTransform.DOScale(0.8f, hintDuration).SetLoops(-1, LoopType.Yoyo);

                return;
            }

            if (tweener != null)
            {
                if (tweener.IsActive() && tweener.IsPlaying())
                {
                    tweener.Kill();
                }

                hint.rectTransform.localScale = Vector3.one;
                tweener = null;
            }
        }
    }
}
