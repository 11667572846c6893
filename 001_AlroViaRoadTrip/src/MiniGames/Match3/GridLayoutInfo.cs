/*
 * A serializable layout entry that adds a grid tile type to a cell's row and column.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    [System.Serializable]
    public class GridLayoutInfo : LayoutInfo
    {
        [SerializeField] private GridTileType tileType;

        public GridTileType TileType { get => tileType; set => tileType = value; }
    }
}
