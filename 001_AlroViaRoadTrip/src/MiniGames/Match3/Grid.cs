using System;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// The cells of the board, one GridTile per layout cell, centred on this transform. Row 0 is
    /// the bottom row and rows grow upward.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        [SerializeField] private GridTile gridTilePrefab;
        [SerializeField] private Vector3 tileSize;

        /// <summary>
        /// Indexed [row, col]; built by Setup.
        /// </summary>
        private GridTile[,] tiles;

        public Match3Layout Match3Layout { get; private set; }
        public Vector3 TileSize => tileSize;
        public int MaxRows => Match3Layout.MaxRows;
        public int MaxCols => Match3Layout.MaxCols;

        public void SetLayout(Match3Layout layout)
        {
            Match3Layout = layout;
        }

        /// <summary>
        /// Hands the layout's targets to its goal, then replaces any cells from an earlier board
        /// with one cell per layout entry.
        /// </summary>
        public void Setup()
        {
            Match3Layout.Setup();
            ClearGrid();

            tiles = new GridTile[MaxRows, MaxCols];
            for (int row = 0; row < MaxRows; row++)
            {
                for (int col = 0; col < MaxCols; col++)
                {
                    GridTile tile = Instantiate(gridTilePrefab, transform, false);
                    tile.transform.localPosition = GridToLocal(row, col);
                    tile.TileType = Match3Layout.GetGridLayoutInfo(row, col).TileType;
                    tiles[row, col] = tile;
                }
            }
        }

        public void ClearGrid()
        {
            foreach (GridTile tile in GetComponentsInChildren<GridTile>(true))
            {
                DestroyImmediate(tile.gameObject);
            }
        }

        public int Count(Func<GridTile, bool> predicate)
        {
            int count = 0;
            foreach (GridTile tile in tiles)
            {
                if (predicate(tile))
                {
                    count++;
                }
            }

            return count;
        }

        public GridTile GetTileAt(int row, int col) => tiles[row, col];

        public bool GetIsFree(int row, int col) => tiles[row, col].IsFree;

        public bool GetIsInsideGridBounds(int row, int col)
        {
            return row >= 0 && row < MaxRows && col >= 0 && col < MaxCols;
        }

        /// <summary>
        /// Centre of the cell relative to the grid's centre, e.g. on a 3x3 grid of 1x1 tiles cell
        /// (0, 0) is at (-1, -1).
        /// </summary>
        public Vector3 GridToLocal(int row, int col)
        {
            float x = (col - (MaxCols - 1) * 0.5f) * tileSize.x;
            float y = (row - (MaxRows - 1) * 0.5f) * tileSize.y;
            return new Vector3(x, y, 0f);
        }

        public Vector3 GridToWorld(int row, int col)
        {
            return transform.TransformPoint(GridToLocal(row, col));
        }
    }
}
