/*
 * Lists every Match3 tile type with its name and sprites and resolves names to those entries.
 * GetTypeInfos turns requested names into entries, falling back to the whole list when none are
 * requested.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    [System.Serializable]
    public class TileTypeInfo
    {
        // =====================================================================

        public string Name       => name;

        public Sprite BaseSprite => baseSprite;
        public Sprite GlowSprite => glowSprite;

        // =====================================================================

        public override string ToString()
        {
            // Lets a tile type print as its name.
            return Name;
        }

        // =====================================================================

        [SerializeField] private string name;

        [SerializeField] private Sprite baseSprite;
        [SerializeField] private Sprite glowSprite;
    }

    [CreateAssetMenuAttribute(menuName = "AlroVia.RoadTrip/Match3/Tile Types", fileName = "Assets/Resources/MiniGames/Match3/tile_types_all")]
    public class TileTypes : ScriptableObject
    {
        // =====================================================================

        public List<TileTypeInfo> TileTypeInfos => tileTypeInfos;

        public List<string> TileTypeNames
        {
            get
            {
                // Builds a new list on every read.
                return tileTypeInfos.Select(info => info.Name).ToList();
            }
        }

        // =====================================================================

        public IEnumerable<TileTypeInfo> GetTypeInfos(List<string> tileTypeNames)
        {
            // Runs lazily, so nothing is looked up until enumeration, and a null name list throws
            // then rather than at the call. Names come back in request order, duplicates included,
            // and an unknown name yields null.
            if (tileTypeNames.Any())
            {
                foreach (string tileTypeName in tileTypeNames)
                {
                    yield return GetTileTypeInfo(tileTypeName);
                }
            }
            else
            {
                foreach (TileTypeInfo tileTypeInfo in tileTypeInfos)
                {
                    yield return tileTypeInfo;
                }
            }
        }

        public TileTypeInfo GetTileTypeInfo(string tileTypeName)
        {
            // Case-insensitive, so "Red" finds "red"; SingleOrDefault throws if two entries share
            // a name when case is ignored.
            return tileTypeInfos.SingleOrDefault(info => info.Name.Equals(tileTypeName, System.StringComparison.OrdinalIgnoreCase));
        }

        // =====================================================================

        [SerializeField] private List<TileTypeInfo> tileTypeInfos = new List<TileTypeInfo>();
    }
}
