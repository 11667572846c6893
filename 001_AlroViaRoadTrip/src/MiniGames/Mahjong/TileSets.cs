/*
 * Unity asset that keeps one TileSet slot per TileSetType. It can turn those sets into the full
 * list of tiles to deal: each value repeated NumOfEachTile times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Mahjong/Tile Sets", fileName = "Assets/Resources/MiniGames/Mahjong/tilesets")]
    public class TileSets : ScriptableObject
    {
        #region Variables

        /// <summary>
        /// The slot index is the enum value cast to int, so lookups rely on TileSetType values
        /// running from 0 to one less than the number of names.
        /// </summary>
        [SerializeField] private TileSet[] tileSets = new TileSet[Enum.GetNames(typeof(TileSetType)).Length];

        #endregion

        #region Methods

        public bool GetHasTileSet(TileSetType tileSetType)
        {
            return tileSets[(int) tileSetType] != null;
        }

        public TileSet GetTileSet(TileSetType tileSetType)
        {
            return tileSets[(int) tileSetType];
        }

        /// <summary>
        /// Returns a new set without storing it; call SetTileSet to place it in its slot.
        /// </summary>
        public TileSet AddTileSet(TileSetType tileSetType)
        {
            return TileSet.CreateTileSet(tileSetType);
        }

        public void SetTileSet(TileSetType tileSetType, TileSet tileSet)
        {
            tileSets[(int)tileSetType] = tileSet;
        }

        /// <summary>
        /// Every slot must hold a set here, because GetAvailable reads each set's values.
        /// </summary>
        public IEnumerable<TileSetInfo> GetAllAvailable()
        {
            return GetAvailable(tileSets.ToList());
        }

        public IEnumerable<TileSetInfo> GetAvailable(List<TileSetType> tileSetTypes)
        {
            var sets = tileSets.Where(set => tileSetTypes.Contains(set.TileSetType)).ToList();
            return GetAvailable(sets);
        }

        /// <summary>
        /// Lazy iterator. A Circle set yields "1" four times, then "2" four times, and so on: 36
        /// items in all.
        /// </summary>
        private IEnumerable<TileSetInfo> GetAvailable(List<TileSet> sets)
        {
            foreach (var tileSet in sets)
            {
                foreach (var value in tileSet.GetValues())
                {
                    for (var i = 0; i < tileSet.NumOfEachTile; i++)
                    {
                        yield return new TileSetInfo {TileSet = tileSet, Value = value };
                    }
                }
            }
        }
        #endregion
    }
}
