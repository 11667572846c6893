/*
 * Serializable pair of a name and a tile position, marked Obsolete. The constructor gives each new
 * instance an empty position (row, column and layer 0), so TilePosition is not null right after
 * construction.
 */
using System;
using UnityEngine;
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    [Obsolete]
    [Serializable]
    public class TileLayoutInfo
    {
        #region Variables

        [SerializeField] private string name;
        [SerializeField] private TilePosition tilePosition;

        #endregion

        public TileLayoutInfo()
        {
            TilePosition = new TilePosition();
        }

        #region Properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public TilePosition TilePosition
        {
            get { return tilePosition; }
            set { tilePosition = value; }
        }

        #endregion
    }
}
