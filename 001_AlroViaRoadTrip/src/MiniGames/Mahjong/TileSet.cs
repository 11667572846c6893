/*
 * Describes one kind of mahjong tile set as a Unity ScriptableObject. It holds the value names,
 * how many copies of each value exist, and a scoring number. CreateTileSet builds an instance in
 * code, and SetupTileSet fills values and copy count by set type. GetIsMatch uses the copy count
 * to decide whether any two tiles of the set pair up, or only tiles with equal values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    /// <summary>
    /// Represents the tiles in a set. A set could be numbers or it could be all the winds.
    /// </summary>
    public class TileSet : ScriptableObject
    {
        #region Variables
        [SerializeField] private TileSetType tileSetType;
        [SerializeField] private List<TileInfo> tileInfos = new List<TileInfo>();
        /// <summary>
        /// Range only limits the inspector slider. The setup methods write 4 or 1 directly.
        /// </summary>
        [SerializeField, Range(1,4)] private int numOfEachTile;
        [SerializeField] private int scoring;
        #endregion

        #region Properties

        public List<TileInfo> TileInfos => tileInfos;

        public int Scoring => scoring;

        public int NumOfEachTile => numOfEachTile;

        public TileSetType TileSetType => tileSetType;

        #endregion

        #region Methods

        public IEnumerable<string> GetValues()
        {
            return tileInfos.Select(info => info.Value);
        }

        public TileInfo GetTileInfoForValue(string value)
        {
            // SingleOrDefault returns null when no value matches and throws if two values match
            // once case is ignored. For example, "north" finds "North".
            return tileInfos.SingleOrDefault(info => info.Value.Equals(value, StringComparison.OrdinalIgnoreCase));
        }
        
        /// <summary>
        /// The set check uses the tiles' own TileSet; this instance only supplies numOfEachTile.
        /// With a count of 1, Plum matches Orchid. With a count of 4, "3" matches only "3".
        /// </summary>
        public bool GetIsMatch(Tile a, Tile b)
        {
            return !a.TileSet.Equals(b.TileSet) ?
                // must be in the same set
                false :
                // it's OK, sets must be the same
                // a single tile is always unique so we have a match
                numOfEachTile == 1 ? 
                    true : 
                    // there are more than one of the tiles in a set so match the values
                    a.Value.Equals(b.Value);
        }

        public static TileSet CreateTileSet(TileSetType tileSetType)
        {
            // CreateInstance makes an in-memory object, not a saved asset. SetupTileSet must run
            // after tileSetType is set, because it switches on that type.
            var tileSet = CreateInstance<TileSet>();
            tileSet.tileSetType = tileSetType;
            tileSet.SetupTileSet();
            return tileSet;
        }

        private void SetupTileSet()
        {
            switch (TileSetType)
            {
                case TileSetType.Circle:
                case TileSetType.Bamboo:
                case TileSetType.Number:
                    SetupSuitedTileSet();
                    break;
                case TileSetType.Wind:
                    SetupWindTileSet();
                    break;
                case TileSetType.Dragon:
                    SetupDragonTileSet();
                    break;
                case TileSetType.Flower:
                    SetupFlowerTileSet();
                    break;
                case TileSetType.Season:
                    SetupSeasonTileSet();
                    break;
                default:
                    // Any TileSetType without a case here fails at creation time.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Circle, Bamboo and Number share these nine values. With four copies each, one such set
        /// gives 36 tiles.
        /// </summary>
        private void SetupSuitedTileSet()
        {
            tileInfos.Clear();
            tileInfos.Add(new TileInfo{Value = "1"});
            tileInfos.Add(new TileInfo{Value = "2"});
            tileInfos.Add(new TileInfo{Value = "3"});
            tileInfos.Add(new TileInfo{Value = "4"});
            tileInfos.Add(new TileInfo{Value = "5"});
            tileInfos.Add(new TileInfo{Value = "6"});
            tileInfos.Add(new TileInfo{Value = "7"});
            tileInfos.Add(new TileInfo{Value = "8"});
            tileInfos.Add(new TileInfo{Value = "9"});
            // Four copies each: 4 winds give 16 tiles and 3 dragons give 12.
            numOfEachTile = 4;
        }
        
        private void SetupWindTileSet()
        {
            tileInfos.Clear();
            tileInfos.Add(new TileInfo{Value = "North"});
            tileInfos.Add(new TileInfo{Value = "East"});
            tileInfos.Add(new TileInfo{Value = "West"});
            tileInfos.Add(new TileInfo{Value = "South"});
            numOfEachTile = 4;
        }
        
        private void SetupDragonTileSet()
        {
            tileInfos.Clear();
            tileInfos.Add(new TileInfo{Value = "Red"});
            tileInfos.Add(new TileInfo{Value = "Green"});
            tileInfos.Add(new TileInfo{Value = "White"});
            numOfEachTile = 4;
        }
        
        private void SetupFlowerTileSet()
        {
            tileInfos.Clear();
            tileInfos.Add(new TileInfo{Value = "Plum"});
            tileInfos.Add(new TileInfo{Value = "Orchid"});
            tileInfos.Add(new TileInfo{Value = "Chrysanthemum"});
            tileInfos.Add(new TileInfo{Value = "Bamboo"});
            // Flowers and seasons have one copy each, so GetIsMatch pairs any two tiles in the
            // set.
            numOfEachTile = 1;
        }
        
        private void SetupSeasonTileSet()
        {
            tileInfos.Clear();
            tileInfos.Add(new TileInfo{Value = "Spring"});
            tileInfos.Add(new TileInfo{Value = "Summer"});
            tileInfos.Add(new TileInfo{Value = "Autumn"});
            tileInfos.Add(new TileInfo{Value = "Winter"});
            numOfEachTile = 1;
        }

        public override string ToString()
        {
            // Uses the Unity object name, which is empty for instances from CreateTileSet until it
            // is set.
            return $"{name}: {numOfEachTile}";
        }

        #endregion
    }
}
