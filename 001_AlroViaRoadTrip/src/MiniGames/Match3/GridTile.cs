/*
 * Represents one cell of the background grid. Its TileType decides which sprite it shows; Start
 * applies that sprite, and ClearFilled turns a cell back to Normal. Empty cells are deactivated
 * instead of drawn, and the editor marks them with a black box gizmo. ExecuteInEditMode lets Start
 * apply the sprite in the editor as well.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    [ExecuteInEditMode]
    public class GridTile : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private SpriteRenderer shadowSpriteRenderer;
        [SerializeField] private Sprite normalSprite;
        [SerializeField] private Sprite blockSprite;
        [SerializeField] private Sprite filledSprite;

        public GridTileType TileType { get; set; }
        public bool IsNormal => TileType == GridTileType.Normal;
        public bool IsBlock => TileType == GridTileType.Block;
        public bool IsFilled => TileType == GridTileType.Filled;
        public bool IsEmpty => TileType == GridTileType.Empty;
        public bool IsFree => IsFilled || IsNormal;

        public void Start() => SetSprite(TileType);

        public void OnDrawGizmos()
        {
            if (TileType != GridTileType.Empty) return;

            // Saves the shared Gizmos color and matrix so they can be restored after drawing,
            // which leaves other gizmos unaffected.
            Color originalColor = Gizmos.color;
            Matrix4x4 originalMatrix = Gizmos.matrix;

            Gizmos.color = Color.black;
            // Drawing in local space makes the box follow the tile's position, rotation and scale.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.zero, new Vector3(1.65f, 1.6f, 0f));

            Gizmos.color = originalColor;
            Gizmos.matrix = originalMatrix;
        }

        public void SetSprite(GridTileType gridTileType)
        {
            switch (gridTileType)
            {
                case GridTileType.Normal:
                    spriteRenderer.sprite = normalSprite;
                    break;

                case GridTileType.Filled:
                    spriteRenderer.sprite = filledSprite;
                    break;

                case GridTileType.Empty:
                    spriteRenderer.sprite = null;
                    // Deactivating the object hides the whole cell. Nothing in this class
                    // reactivates it, so a later SetSprite call with another type leaves it
                    // inactive.
                    gameObject.SetActive(false);
                    break;

                case GridTileType.Block:
                    spriteRenderer.sprite = blockSprite;
                    break;

                default:
                    // Any value outside the four known types throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetSortOrder(int order, int orderOffset)
        {
            // The main sprite sits orderOffset above its shadow. For example, order 10 with offset
            // 1 draws the sprite at 11 and the shadow at 10.
            spriteRenderer.sortingOrder = order + orderOffset;
            shadowSpriteRenderer.sortingOrder = order;
        }

        public void ClearFilled()
        {
            TileType = GridTileType.Normal;
            // Setting TileType alone does not change the visuals, so the sprite is refreshed here.
            SetSprite(TileType);
        }
    }
}
