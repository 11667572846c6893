using System;
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    /// <summary>
    /// A tile on the board. It covers a 2x2 block of sub-grid cells at its Position; a click on a
    /// free tile toggles its selection and raises SelectedEvent.
    /// </summary>
    public class Tile : MonoBehaviour
    {
        public event Action<Tile> SelectedEvent;

        [SerializeField] private SpriteRenderer faceSpriteRenderer;
        [SerializeField] private SpriteRenderer shadowSpriteRenderer;
        [SerializeField] private SpriteRenderer highlightSpriteRenderer;
        [SerializeField] private SpriteRenderer hintSpriteRenderer;
        [SerializeField, Range(0f, 1f)] private float matchedDuration;

        private bool isPaused;

        /// <summary>
        /// Local position of the tile's slot on the board.
        /// </summary>
        public Vector3 GridPosition { get; set; }
        public bool IsActive { get; set; }
        public bool IsInteractable { get; set; }
        public int Index { get; set; }
        public TileSet TileSet { get; set; }
        public string Value { get; set; }
        public TilePosition Position { get; set; }
        public int Row => Position.Row;
        public int Col => Position.Col;
        public int Layer => Position.Layer;
        public int Order { get; private set; }
        public bool IsSelected { get; private set; }
        /// <summary>
        /// Set by TilesBase.UpdateFreeTiles; only free tiles can be selected.
        /// </summary>
        public bool IsFree { get; private set; }
        public bool IsMatched { get; set; }

        /// <summary>
        /// The shadow draws at the order and the tile's other sprites one above it.
        /// </summary>
        public void UpdateOrder(int order)
        {
            Order = order;
            shadowSpriteRenderer.sortingOrder = order;
            faceSpriteRenderer.sortingOrder = order + 1;
            highlightSpriteRenderer.sortingOrder = order + 1;
            hintSpriteRenderer.sortingOrder = order + 1;
        }

        public void ShowShadow(bool isEnabled)
        {
            shadowSpriteRenderer.gameObject.SetActive(isEnabled);
        }

        public void UpdateTileFace()
        {
            faceSpriteRenderer.sprite = TileSet.GetTileInfoForValue(Value).Sprite;
        }

        public void SetIsSelected(bool isSelected)
        {
            IsSelected = isSelected;
            highlightSpriteRenderer.gameObject.SetActive(isSelected);
        }

        public void ClearHighlight()
        {
            highlightSpriteRenderer.gameObject.SetActive(false);
        }

        public void SetIsFree(bool isFree)
        {
            IsFree = isFree;
        }

        public void EnableHint(bool isEnabled)
        {
            hintSpriteRenderer.gameObject.SetActive(isEnabled);
        }

        public void OnPause(bool paused)
        {
            isPaused = paused;
        }

        /// <summary>
        /// The tile has left the board: it takes no more clicks, fades out and is destroyed.
        /// </summary>
        public void OnMatched()
        {
            IsInteractable = false;
            faceSpriteRenderer.DOFade(0f, matchedDuration).OnComplete(() => Destroy(gameObject));
        }

        private void OnMouseDown()
        {
            if (isPaused || !IsInteractable || !IsFree)
            {
                return;
            }

            SetIsSelected(!IsSelected);
            SelectedEvent?.Invoke(this);
        }
    }
}
