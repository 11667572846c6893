/*
 * Checks whether a mahjong board can be cleared by greedy pair removal, and records the pairs it
 * removes. GetIsSolvable copies the board into static state and resets Pairs.
 * GetIsSolvableInternal then removes a round of best matching free pairs, and repeats until the
 * board is empty or stuck. GetPairIndices reads whatever the latest GetIsSolvable call left in
 * Pairs.
 */
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    public class Solver
    {
        #region Variables
        private static readonly List<TilePair> pairs = new List<TilePair>();

        private static TilesBase tilesBase;
        #endregion

        #region Properties
        public static List<TilePair> Pairs => pairs;
        #endregion

        #region Methods
        public static IEnumerable<int> GetPairIndices(TilesBase sourceBase)
        {
            var tiles = sourceBase.GetAll();
            foreach (var pair in pairs)
            {
                // Each pair yields three ints in this order: the first tile's NumOfEachTile, then
                // the positions of First and Second in sourceBase.GetAll().
                yield return pair.First.TileSet.NumOfEachTile;
                yield return tiles.IndexOf(pair.First);
                yield return tiles.IndexOf(pair.Second);
            }
        }

        public static bool GetIsSolvable(TilesBase sourceBase)
        {
            // must always clone as we're going to modify it
            tilesBase = sourceBase.Clone();
            pairs.Clear();
            return GetIsSolvableInternal();
        }

        /// <summary>
        /// There is no backtracking: removed pairs are never put back, so on a dead end Pairs still
        /// holds every pair taken before it.
        /// </summary>
        private static bool GetIsSolvableInternal()
        {
            if (tilesBase.Count == 0) return true;
            var freeTiles = tilesBase.GetFreeTiles();
            // Zero or one free tile can't make a pair, so a non-empty board in that state is
            // stuck.
            if (freeTiles.Count <= 1) return false;
            var bestPairs = tilesBase.GetBestMatchingPairs(freeTiles);
            if (bestPairs.Count == 0) return false;
            // remove tiles used in the pairs
            foreach (var pair in bestPairs)
            {
                RemoveTiles(pair.First, pair.Second);
            }
            
            pairs.AddRange(bestPairs);
            return GetIsSolvableInternal();
        }

        private static void RemoveTiles(Tile tileA, Tile tileB)
        {
            tilesBase.RemoveTile(tileA);
            tilesBase.RemoveTile(tileB);
        }
        #endregion
    }
}
