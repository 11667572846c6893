/*
 * Drives one tile of the sliding-puzzle UI: a cropped slice of a shared sprite, a hover highlight
 * and an animated move. Mouse enter, exit and release are ignored while the tile is selected,
 * moving, locked or not interactable. Otherwise, enter starts a pulsing highlight, exit stops it,
 * and release raises SelectedEvent for a listener to act on. Move runs a DOTween anchor animation
 * inside a coroutine and keeps IsMoving set until it ends, then snaps the tile to the target and
 * invokes the callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.MiniGames.TileSlide
{
    public class Tile : UIBehaviour
    {
        private static readonly ILogger log = Debug.unityLogger;
        private static readonly Color highlightColor = new Color(1f, 1f, 1f);

        public event Action<Tile> SelectedEvent;

        [SerializeField] private Image shadow;
        [SerializeField] private Image background;
        [SerializeField] private Image highlight;
        [SerializeField] private Image overlay;
        [SerializeField] private TextMeshProUGUI indexLabel;
        [SerializeField] [Range(0f, 1f)] private float highlightDuration;

        /// <summary>
        /// Handles to the running coroutines, kept so that a new call can stop the old one first.
        /// </summary>
        private Coroutine highlightCoroutine;
        private Coroutine moveCoroutine;
        private Tweener tweener;
        /// <summary>
        /// Current fade step of the highlight pulse; it is killed when the pulse restarts and when
        /// the tile is destroyed.
        /// </summary>
        private Tweener fadeTweener;
        private Vector2 oldPosition;

        public int Col { get; set; }
        public int Row { get; set; }
        public int Value { get; set; }
        public bool IsInteractable { get; set; }
        private bool IsMoving { get; set; }
        public bool IsSelected { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>
        /// Home position recorded by Setup; GetIsAtOrigin compares the current anchored position
        /// with it.
        /// </summary>
        private Vector2 Origin { get; set; }

        /// <summary>
        /// Kills an active highlight fade so the tween stops along with the tile.
        /// </summary>
        public void OnDestroy()
        {
            if (fadeTweener?.active == true)
            {
                fadeTweener.Kill();
            }
        }

        public void Start()
        {
            ShowShadow(false);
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
        /// Crops this tile's slice from the shared sprite, with positions and sizes measured
        /// against a texture 2560 units wide and scaled to the real width. For a 1280-wide texture
        /// the scale is 0.5, so position (400, 300) with zero offset and size (200, 200) gives a
        /// rect at (150, 100) sized (100, 100). Subtracting half the size turns the tile's centre
        /// into the rect's lower-left corner.
        /// </summary>
        public void Setup(Vector2 position, Sprite sprite, Vector2 offset)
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
            // The label shows the GameObject's name, not a value passed in.
            indexLabel.text = name;
        }

        public void ShowNumber(bool isEnabled)
        {
            indexLabel.gameObject.SetActive(isEnabled);
        }

        private void ShowShadow(bool isEnabled)
        {
            shadow.gameObject.SetActive(isEnabled);
        }

        public void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;
        }

        public bool GetIsAtOrigin()
        {
            return RectTransform.anchoredPosition == Origin;
        }

        public void Move(Vector3 endPosition, float time, Action onMoveComplete, Ease easing)
        {
            // Clears the highlight first, because the mouse handlers, exit included, return early
            // while IsMoving is set and could not clear it during the move.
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

            // Snapping is on, so the tween moves in whole units; the coroutine resumes once the
            // tween completes.
            yield return RectTransform.DOAnchorPos3D(endPosition, time, true).SetEase(easing).WaitForCompletion();

            // Writes the end position directly so the tile rests exactly there; the Vector2
            // assignment drops the z value.
            RectTransform.anchoredPosition = endPosition;
            IsMoving = false;

            // The callback runs after IsMoving is cleared, so it can start another move and the
            // tile already accepts input.
            onMoveComplete?.Invoke();
        }

        /// <summary>
        /// Resets the highlight to opaque white, then fades its alpha to 1 and to 0 in turn, each
        /// over highlightDuration, until StopCoroutine ends the loop.
        /// </summary>
        private IEnumerator PulseHighlight()
        {
            highlight.color = highlightColor;

            if (fadeTweener?.active == true)
            {
                fadeTweener.Kill();
            }

            while (true)
            {
                fadeTweener = highlight.DOFade(1f, highlightDuration);
                yield return fadeTweener.WaitForCompletion();
                fadeTweener = highlight.DOFade(0f, highlightDuration);
                yield return fadeTweener.WaitForCompletion();
            }
        }

        protected virtual void OnSelectedEvent()
        {
            SelectedEvent?.Invoke(this);
        }

        /// <summary>
        /// Enabling adds a shiny-reflect effect component to the overlay; disabling destroys the
        /// one found there.
        /// </summary>
        public void ShowHint(bool isEnabled, float duration)
        {
            if (isEnabled)
            {
                overlay.gameObject.AddComponent<_2dxFX_Shiny_Reflect>();

                return;
            }

            Destroy(overlay.gameObject.GetComponent<_2dxFX_Shiny_Reflect>());
        }
    }
}
