using System;
using System.Collections;
using DG.Tweening;
using AlroVia.GameKit.Misc;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// A tile on the board. Its GameObject name is its tile type, which matching and the goals
    /// compare. Clicks, drags and the end of a clear are reported through the events.
    /// </summary>
    public class BoardTile : MonoBehaviour
    {
        public event Action<BoardTile, bool> SelectedEvent;
        public event Action<BoardTile> ClearedEvent;
        public event Action<BoardTile, LockTile> UnlockedEvent;
        public event Action<BoardTile> ClearingEvent;
        public event Action<BoardTile> OverEvent;

        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private DirectionalBomb directionalBomb;
        [SerializeField, Range(0f, 1f)] private float clearDuration;

        private TileTypeInfo tileTypeInfo;
        private Coroutine clearCoroutine;
        private Tween moveTween;
        private bool isPaused;

        public Func<bool> IsInteractableFunc { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public MatchType MatchType { get; set; }
        /// <summary>
        /// Only free tiles fall when the board refills.
        /// </summary>
        public bool IsFree { get; set; } = true;
        public LockTile LockTile { get; set; }
        public bool IsLocked => LockTile != null;
        public bool IsPowerUp => MatchType.GetIsPowerUp();
        public bool IsPowerUpSpent { get; set; }
        public string ShockType { get; set; }
        public bool IsBlastWave { get; set; }
        public float ClearingDelay { get; private set; }
        public MatchType ClearingMatchType { get; private set; }
        /// <summary>
        /// Set from ClearTile until UnclearTile runs, or until the delay ends on a locked tile;
        /// a clearing tile matches nothing.
        /// </summary>
        public bool IsClearing { get; private set; }
        public bool IsClearable => !IsClearing;

        public void Init(TileTypeInfo typeInfo)
        {
            tileTypeInfo = typeInfo;
            name = typeInfo.Name;
            spriteRenderer.sprite = typeInfo.BaseSprite;
        }

        /// <summary>
        /// Shows the tile as the power-up of its MatchType: the glow sprite, and the arrows of the
        /// lines it will clear.
        /// </summary>
        public void SetPowerUp(Grid grid)
        {
            spriteRenderer.sprite = tileTypeInfo.GlowSprite;
            directionalBomb.Setup(grid, MatchType, Row, Col);
        }

        public bool GetIsAdjacent(BoardTile other)
        {
            return Mathf.Abs(Row - other.Row) + Mathf.Abs(Col - other.Col) == 1;
        }

        public bool GetIsMatch(BoardTile other)
        {
            return name == other.name;
        }

        public void Move(Vector3 localPosition, float time, Action onMoveComplete, Ease easing)
        {
            // A newer move replaces the running one; the replaced move's callback never runs.
            moveTween?.Kill();
            moveTween = transform.DOLocalMove(localPosition, time).SetEase(easing).OnComplete(() => onMoveComplete?.Invoke());
        }

        public Tween FadeOut(float duration)
        {
            return spriteRenderer.DOFade(0f, duration);
        }

        public void FadeIn(float duration)
        {
            SetAlpha(0f);
            spriteRenderer.DOFade(1f, duration);
        }

        /// <summary>
        /// After the delay a locked tile loses its lock instead of clearing; any other tile raises
        /// ClearingEvent, fades out and raises ClearedEvent. A tile already clearing keeps its
        /// first clear.
        /// </summary>
        public void ClearTile(MatchType matchType, float delay = 0f)
        {
            if (IsClearing)
            {
                return;
            }

            IsClearing = true;
            ClearingMatchType = matchType;
            ClearingDelay = delay;
            clearCoroutine = StartCoroutine(ClearCoroutine(delay));
        }

        /// <summary>
        /// Stops a clear in progress and shows the tile again.
        /// </summary>
        public void UnclearTile()
        {
            if (clearCoroutine != null)
            {
                StopCoroutine(clearCoroutine);
                clearCoroutine = null;
            }

            IsClearing = false;
            spriteRenderer.DOKill();
            SetAlpha(1f);
        }

        /// <summary>
        /// Lifts the lock; the tile falls again once freed.
        /// </summary>
        public void Unlock()
        {
            LockTile lockTile = LockTile;
            lockTile.Unlock();
            IsFree = true;
            UnlockedEvent?.Invoke(this, lockTile);
        }

        public void OnPause(bool paused)
        {
            isPaused = paused;
        }

        private IEnumerator ClearCoroutine(float delay)
        {
            // Always waits at least a frame, so the controller has queued the tile before it
            // hears back.
            yield return YieldHelpers.Get(delay);

            if (IsLocked)
            {
                IsClearing = false;
                clearCoroutine = null;
                Unlock();
                yield break;
            }

            ClearingEvent?.Invoke(this);
            yield return FadeOut(clearDuration).WaitForCompletion();

            clearCoroutine = null;
            ClearedEvent?.Invoke(this);
        }

        private void SetAlpha(float alpha)
        {
            Color color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }

        private bool GetIsInteractable()
        {
            return !isPaused && IsInteractableFunc();
        }

        private void OnMouseDown()
        {
            if (GetIsInteractable())
            {
                SelectedEvent?.Invoke(this, true);
            }
        }

        private void OnMouseUp()
        {
            if (GetIsInteractable())
            {
                SelectedEvent?.Invoke(this, false);
            }
        }

        private void OnMouseEnter()
        {
            if (GetIsInteractable())
            {
                OverEvent?.Invoke(this);
            }
        }
    }
}
