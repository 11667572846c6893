/*
 * Holds two tiles and an integer weighting, and can test whether tiles belong to the pair.
 * Weighting is only stored and read here.
 */
namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    public class TilePair
    {
        #region Variables
        private Tile first;
        private Tile second;
        private int weighting;
        #endregion

        #region Constructors
        public TilePair(Tile first, Tile second, int weighting)
        {
            this.first = first;
            this.second = second;
            this.weighting = weighting;
        }
        #endregion

        #region Properties
        public Tile First => first;
        public Tile Second => second;
        public int Weighting => weighting;
        #endregion

        #region Compare Methods
        public bool Contains(Tile tile)
        {
            return first == tile || second == tile;
        }

        /// <summary>
        /// Passing the same tile twice returns true whenever that tile is either First or Second.
        /// </summary>
        public bool Contains(Tile tileA, Tile tileB)
        {
            return Contains(tileA) && Contains(tileB);
        }
        #endregion
    }
}
