/*
 * One tile to deal, given as a set and a value. TileSets.GetAvailable yields one of these per
 * copy.
 */
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    public class TileSetInfo
    {
        #region Properties

        public TileSet TileSet { get; set; }
        public string Value { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Throws NullReferenceException if TileSet was never assigned.
            return $"{TileSet.name}: {Value}";
        }

        #endregion
    }
}
