/*
 * Draws an editor-only guide of a Mahjong board, sized from an assigned Grid asset, so layouts can
 * be lined up in the Scene view. OnDrawGizmos moves drawing into the object's local space and
 * calls four helpers, each in its own colour: the frame and tile boundaries in yellow, per-tile
 * marks in white, and the centre axes in green. Each helper computes the board extent as rows or
 * columns times tile size, centres it on the local origin and draws on the plane z = 90.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    public class Board : MonoBehaviour
    {
        // =====================================================================

        [SerializeField] private Grid                   grid;

        // =====================================================================

        public void OnDrawGizmos()
        {
            // The colour and matrix are saved here and restored at the end, so gizmos drawn later
            // by other components don't inherit this colour or local transform.
            Color  originalColour  = Gizmos.color;
            Matrix4x4 originalMatrix = Gizmos.matrix;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.yellow;

            // With no Grid assigned, reading MaxRows throws and nothing is drawn.
            DrawGridFrame(grid.MaxRows, grid.MaxCols);
            DrawGrid(grid.MaxRows, grid.MaxCols);
            Gizmos.color = Color.white;
            DrawSubGrid(grid.MaxRows, grid.MaxCols);
            Gizmos.color = Color.green;
            DrawCentre(grid.MaxRows, grid.MaxCols);

            Gizmos.color = originalColour;
            Gizmos.matrix = originalMatrix;
        }

        private void DrawCentre(int rows, int cols)
        {
            float halfWidth = cols * grid.TileWidth * 0.5f;
            float halfHeight = rows * grid.TileHeight * 0.5f;

            Gizmos.DrawLine(new Vector3(-halfWidth, 0, 90), new Vector3(halfWidth, 0, 90));
            Gizmos.DrawLine(new Vector3(0, -halfHeight, 90), new Vector3(0, halfHeight, 90));
        }

        private void DrawGridFrame(int rows, int cols)
        {
            float halfWidth  = cols * grid.TileWidth  * 0.5f;
            float halfHeight = rows * grid.TileHeight * 0.5f;

            Gizmos.DrawLine(new Vector3(-halfWidth, -halfHeight, 90), new Vector3(halfWidth, -halfHeight, 90));
            Gizmos.DrawLine(new Vector3(-halfWidth,  halfHeight, 90), new Vector3(halfWidth, halfHeight,  90));

            Gizmos.DrawLine(new Vector3(-halfWidth, -halfHeight, 90), new Vector3(-halfWidth, halfHeight, 90));
            Gizmos.DrawLine(new Vector3(halfWidth,  -halfHeight, 90), new Vector3(halfWidth,  halfHeight, 90));
        }

        private void DrawGrid(int rows, int cols)
        {
            float halfWidth  = cols * grid.TileWidth * 0.5f;
            float halfHeight = rows * grid.TileHeight * 0.5f;

            // Only interior lines are drawn, for i from 1 to cols - 1, because the frame supplies
            // the outer edges; 4 columns of width 1 give halfWidth 2 and lines at x = -1, 0 and 1.
            for (int i = 1; i < cols; ++i)
            {
                var x = (-halfWidth) + (i * grid.TileWidth);

                Gizmos.DrawLine(new Vector3(x, -halfHeight, 90), new Vector3(x, halfHeight, 90));
            }

            for (int i = 1; i < rows; ++i)
            {
                var y = (-halfHeight) + (i * grid.TileHeight);

                Gizmos.DrawLine(new Vector3( -halfWidth, y, 90), new Vector3( halfWidth, y, 90));
            }
        }

        private void DrawSubGrid(int rows, int cols)
        {
            float halfWidth  = cols * grid.TileWidth  * 0.5f;
            float halfHeight = rows * grid.TileHeight * 0.5f;

            // Starts at the centre of the bottom-left cell, half a tile in from the frame, then
            // steps a whole tile per column and per row.
            float y = -halfHeight + grid.HalfTileHeight;

            for (int row = 0; row < rows; ++row)
            {
                float x = (-halfWidth) + grid.HalfTileWidth;

                for (int col = 0; col < cols; ++col)
                {
                    DrawGridCell(x, y);

                    x += grid.TileWidth;
                }

                y += grid.TileHeight;
            }
        }

        private void DrawGridCell(float x, float y)
        {
            // Each cell gets a centre cross with arms one sixth of a tile on each side, plus four
            // ticks of that length pointing inward from its edge midpoints; a tile width of 0.6
            // gives a horizontal arm from x - 0.1 to x + 0.1.
            float gapW = grid.TileWidth  / 6;
            float gapH = grid.TileHeight / 6;

            Gizmos.DrawLine(new Vector3(x - gapW, y, 90), new Vector3(x + gapW, y, 90));
            Gizmos.DrawLine(new Vector3(x, y - gapH, 90), new Vector3(x, y + gapH, 90));

            float halfTileWidth = grid.HalfTileWidth;
            float halfTileHeight = grid.HalfTileHeight;

            Gizmos.DrawLine(new Vector3(x - halfTileWidth       , y, 90), new Vector3(x - halfTileWidth + gapW,  y, 90));
            Gizmos.DrawLine(new Vector3(x + halfTileWidth - gapW, y, 90), new Vector3(x + halfTileWidth      ,  y, 90));
            Gizmos.DrawLine(new Vector3(x, y - halfTileHeight       , 90), new Vector3(x, y - halfTileHeight + gapH, 90));
            Gizmos.DrawLine(new Vector3(x, y + halfTileHeight - gapH, 90), new Vector3(x, y + halfTileHeight      , 90));
        }

    }
}
