/*
 * Unity asset that stores a mahjong board layout as tile positions, plus a list of allowed tile
 * set types and a list of pair indices. Save and Sort keep positions ordered by layer, then row,
 * then column. CalcMinMax derives the bounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Mahjong/Tile Layout", fileName = "Assets/Resources/MiniGames/Mahjong/layout_00")]
    public class TileLayout : MiniGameLayoutBase
    {
        #region Variables

        [SerializeField] private List<TilePosition> layout = new List<TilePosition>();
        [SerializeField] private List<TileSetType> tileSetTypes = new List<TileSetType>();
        [SerializeField] private List<int> pairIndices = new List<int>();

        #endregion

        #region Properties

        /// <summary>
        /// These bounds are plain properties, not serialized fields, so they stay zero until
        /// CalcMinMax runs on the current layout.
        /// </summary>
        public int MaxRow { get; set; }
        public int MinRow { get; set; }
        public int MaxCol { get; set; }
        public int MinCol { get; set; }
        public int MaxLayer { get; set; }
        public int MinLayer { get; set; }
        public List<TilePosition> Layout => layout;
        public List<TileSetType> TileSetTypes => tileSetTypes;
        public List<int> PairIndices => pairIndices;

        #endregion

        #region Methods

        /// <summary>
        /// Replaces the list with every value of TileSetType.
        /// </summary>
        public void SetAllTileSetTypes()
        {
            tileSetTypes = System.Enum.GetValues(typeof(TileSetType))
                .OfType<TileSetType>()
                .ToList();
        }

        public void ClearTileSetTypes()
        {
            tileSetTypes.Clear();
        }

        /// <summary>
        /// LINQ Min and Max throw InvalidOperationException on an empty sequence, so the layout
        /// must hold at least one position. For positions at rows 2 and 5, MinRow is 2 and MaxRow
        /// is 5.
        /// </summary>
        public void CalcMinMax()
        {
            MinRow = layout.Min(position => position.Row);
            MaxRow = layout.Max(position => position.Row);
            MinCol = layout.Min(position => position.Col);
            MaxCol = layout.Max(position => position.Col);
            MinLayer = layout.Min(position => position.Layer);
            MaxLayer = layout.Max(position => position.Layer);
        }

        /// <summary>
        /// ToList builds a new list, so the sorted layout no longer shares its list object with the
        /// caller.
        /// </summary>
        public void Sort()
        {
            layout = layout
                .OrderBy(position => position.Layer)
                .ThenBy(position => position.Row)
                .ThenBy(position => position.Col)
                .ToList();
        }

        public void Save(List<TilePosition> tilePositions)
        {
            layout = tilePositions;
            // Sorting here means the caller's tilePositions list is not the one kept in layout.
            Sort();
        }
        
        public void Clear()
        {
            layout.Clear();
        }

        #endregion
    }
}
