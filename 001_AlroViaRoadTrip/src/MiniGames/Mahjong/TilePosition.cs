/*
 * Serializable grid coordinate for one tile, given as row, column and layer, all 0 by default.
 * TileLayout sorts and bounds its positions by these three values.
 */
using System;
using UnityEngine;
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    [Serializable]
    public class TilePosition
    {
        #region Variables
        [SerializeField] private int row;
        [SerializeField] private int col;
        [SerializeField] private int layer;
        #endregion

        #region Properties
        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public int Col
        {
            get { return col; }
            set { col = value; }
        }

        public int Layer
        {
            get { return layer; }
            set { layer = value; }
        }
        #endregion
    }
}
