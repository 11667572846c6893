/*
 * Holds the Mahjong board dimensions as an editable asset and derives world sizes and sprite
 * sorting orders from them. Tile sizes are stored in pixels and converted to world units through
 * scale and pixelsPerUnit. Each cell is treated as a 2 by 2 sub-grid, and those sub-grid counts
 * drive both Centre and the layer spacing in CalcSortingOrder.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Mahjong/Grid", fileName = "Assets/Resources/MiniGames/Mahjong/grid")]
    public class Grid : ScriptableObject
    {
        // =====================================================================

        public float Width  => MaxCols * TileWidth;
        public float Height => MaxRows * TileHeight;

        public Vector2 TileSize    => tileSize * scale;
        /// <summary>
        /// 128 px at scale 0.5 and 100 pixels per unit gives 0.64 world units; TileSize, by
        /// contrast, stays in pixels.
        /// </summary>
        public float   TileWidth   => tileSize.x * scale / pixelsPerUnit;
        public float   TileHeight  => tileSize.y * scale / pixelsPerUnit;

        public float   HalfTileWidth => TileWidth * 0.5f;
        public float   HalfTileHeight => TileHeight * 0.5f;

        public int     MaxRows      => maxRows;
        public int     MaxCols      => maxCols;

        public int     MaxSubRows   => maxRows * 2;
        public int     MaxSubCols   => maxCols * 2;

        /// <summary>
        /// One layer spans every sub-cell: 4 by 3 cells (8 by 6 sub-cells) with tileSortingOffset 1
        /// gives 48 per layer.
        /// </summary>
        public int     LayerOffset     => MaxSubCols * MaxSubRows * TileSortingOffset;
        public int     MaxLayerOffset  => LayerOffset * maxLayers;

        public Vector2 Spacing   => spacing * scale;
        public Vector2 Offset    => offset * scale;

        public Vector2 Centre
        {
            get
            {
                // Works out to half of Width and Height: twice the cells times half a tile, halved
                // again.
                float w = MaxSubCols * HalfTileWidth  * 0.5f;
                float h = MaxSubRows * HalfTileHeight * 0.5f;

                return new Vector2(w, h);
            }
        }

        public int     TileSortingOffset => tileSortingOffset;
        public float   Scale              => scale;

        // =====================================================================

        public int CalcSortingOrder(TilePosition tilePosition)
        {
            // Lower column and row give a higher order; with the 8 by 6 sub-grid and offset 1
            // above, column 2, row 1 on layer 1 gives (6 + 5) × 1 + 48 = 59.
            int c = MaxSubCols - tilePosition.Col;
            int r = MaxSubRows - tilePosition.Row;
            int l = tilePosition.Layer * LayerOffset;

            return ((c + r) * tileSortingOffset) + l;
        }

        // =====================================================================

        [SerializeField] private int tileSortingOffset;

        [SerializeField] private int maxCols;
        [SerializeField] private int maxRows;
        [SerializeField] private int maxLayers;

        [SerializeField] private float pixelsPerUnit;

        [SerializeField] private Vector2 spacing;
        [SerializeField] private Vector2 tileSize;
        [SerializeField] private Vector2 offset;

        [SerializeField] private float scale;
    }
}
