/*
 * Tracks a Mahjong board as a 3D grid of cells and a list of tiles on the board. Each tile covers
 * a 2×2 block of row and column cells in its layer, so SetTile and ClearTile write four cells, and
 * AddTile and RemoveTile keep the grid and the list in step. A tile is free when it is not blocked
 * on both sides in its layer and no footprint cell is covered on a higher layer. UpdateFreeTiles
 * stores that flag on each tile, and GetMatchingPairs pairs the flagged tiles by tile set,
 * preferring higher layers.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit.Collections;

namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    public class TilesBase
    {
        /// <summary>
        /// SetTile also writes Row+1 and Col+1, so rows and columns up to 48 and layers up to 9
        /// fit. Larger indices throw IndexOutOfRangeException.
        /// </summary>
        private readonly Tile[,,] tiles = new Tile[50, 50, 10];
        private readonly List<Tile> boardTiles = new List<Tile>();
        private readonly TileLayout tileLayout;

        public TilesBase(TileLayout tileLayout)
        {
            this.tileLayout = tileLayout;
        }

        /// <summary>
        /// Copies cells within the layout's inclusive maximums and the tile list. The Tile objects
        /// themselves are shared, so flags such as IsFree and IsMatched are seen by both instances.
        /// </summary>
        public TilesBase(TilesBase tilesBase)
        {
            tileLayout = tilesBase.tileLayout;
            for (int row = 0; row <= tileLayout.MaxRow; row++)
            {
                for (int col = 0; col <= tileLayout.MaxCol; col++)
                {
                    for(int layer = 0; layer <= tileLayout.MaxLayer; layer++)
                    {
                        tiles[row,col,layer] = tilesBase.tiles[row,col,layer];
                    }
                }
            }
            boardTiles = new List<Tile>(tilesBase.boardTiles);
        }
        
        public int Count => boardTiles.Count;
        
        public void SetInteractable(bool isInteractable)
        {
            foreach (Tile tile in boardTiles)
            {
                tile.IsInteractable = isInteractable;
            }
        }

        /// <summary>
        /// Returns the live list, so callers that change it change the board's list.
        /// </summary>
        public List<Tile> GetAll()
        {
            return boardTiles;
        }

        public bool All(System.Func<Tile, bool> predicate)
        {
            return boardTiles.All(predicate);
        }
        
        /// <summary>
        /// Reads the stored IsFree flag. That flag is only current if UpdateFreeTiles has run since
        /// the last add or remove.
        /// </summary>
        private IEnumerable<Tile> GetFree()
        {
            return boardTiles.Where(tile => tile.IsFree);
        }

        /// <summary>
        /// Unlike GetFree, this recomputes freedom from the grid on every call.
        /// </summary>
        public List<Tile> GetFreeTiles()
        {
            var results = new List<Tile>(boardTiles.Count);
            for (int i = 0; i < boardTiles.Count; i++)
            {
                Tile tile = boardTiles[i];
                if (GetIsTileFree(tile))
                {
                    results.Add(tile);
                }
            }

            return results;
        }

        public IEnumerable<TilePair> GetMatchingPairs()
        {
            List<Tile> freeTiles = GetFree().ToList();
            return GetBestMatchingPairs(freeTiles);
        }

        /// <summary>
        /// Buckets the tiles by TileSet and clears their IsMatched flags. Then, in each bucket from
        /// last to first, an unmatched tile pairs with the best unmatched partner that GetIsMatch
        /// accepts, so a tile joins at most one pair. For example, with a bucket of A on layer 0, B
        /// on layer 2 and C on layer 1, all matching: C pairs with B (weight 3), B is skipped, and
        /// A finds no partner.
        /// </summary>
        public List<TilePair> GetBestMatchingPairs(List<Tile> freeTiles)
        {
            List<TilePair> results = new List<TilePair>();

            // bucket tile sets together
            Dictionary<TileSet, List<Tile>> dictionary = new Dictionary<TileSet, List<Tile>>();
            for (int i = 0; i < freeTiles.Count; i++)
            {
                Tile freeTile = freeTiles[i];
                freeTile.IsMatched = false;
                if (!dictionary.ContainsKey(freeTile.TileSet))
                {
                    dictionary.Add(freeTile.TileSet, new List<Tile>());
                }

                dictionary[freeTile.TileSet].Add(freeTile);
            }

            // now iterate through each tile set to determine the best matches
            foreach (KeyValuePair<TileSet, List<Tile>> pair in dictionary)
            {
                List<Tile> tiles = pair.Value;
                for (int i = tiles.Count - 1; i >= 0; i--)
                {
                    Tile tile = tiles[i];
                    if (!tile.IsMatched)
                    {
                        List<Tile> tileMatches = new List<Tile>();
                        for (int j = 0; j < tiles.Count; j++)
                        {
                            if (i != j)
                            {
                                Tile other = tiles[j];
                                if (!other.IsMatched && tile.TileSet.GetIsMatch(tile, other))
                                {
                                    tileMatches.Add(other);
                                }
                            }
                        }

                        if (tileMatches.Count > 0)
                        {
                            Tile matchTile = GetBestMatchingTile(tileMatches);
                            tile.IsMatched = true;
                            matchTile.IsMatched = true;
                            int weighting = GetTileWeighting(tile) + GetTileWeighting(matchTile);
                            results.Add(new TilePair(tile, matchTile, weighting));
                        }
                    }
                }
            }
            return results;
        }

        // returns the first of the available tile matches with the highest weighting
        private Tile GetBestMatchingTile(List<Tile> tileMatches)
        {
            // The comparison is strict, so on a tie the earlier tile in the list wins.
            int highestWeight = int.MinValue;
            Tile highestWeightTile = null;
            for (int i = 0; i < tileMatches.Count; i++)
            {
                Tile tile = tileMatches[i];
                int weight = GetTileWeighting(tile);
                if (weight > highestWeight)
                {
                    highestWeight = weight;
                    highestWeightTile = tile;
                }
            }

            return highestWeightTile;
        }

        /// <summary>
        /// The weighting is just the layer number, so tiles stacked higher are preferred.
        /// </summary>
        private int GetTileWeighting(Tile tile)
        {
            int weighting = 0;
            weighting += tile.Layer;

            return weighting;
        }

        public List<Tile> GetShuffledTiles(System.Random random)
        {
            return GetAll().Shuffle(random).ToList();
        }

        public void AddTile(Tile tile)
        {
            SetTile(tile);
            boardTiles.Add(tile);
        }

        public void RemoveTile(Tile tile)
        {
            ClearTile(tile);
            boardTiles.Remove(tile);
        }

        /// <summary>
        /// Must be rerun after tiles are added or removed for the stored IsFree flags to match the
        /// grid.
        /// </summary>
        public void UpdateFreeTiles()
        {
            foreach (Tile tile in boardTiles)
            {
                tile.SetIsFree(GetIsTileFree(tile));
            }
        }

        public bool GetIsInBounds(TilePosition tilePosition)
        {
            return GetIsInBounds(tilePosition.Row, tilePosition.Col, tilePosition.Layer);
        }
        
        public bool GetIsInBounds(Tile tile)
        {
            return GetIsInBounds(tile.Row, tile.Col, tile.Layer);
        }
        
        /// <summary>
        /// The maximums are inclusive: a row equal to MaxRow is in bounds.
        /// </summary>
        private bool GetIsInBounds(int row, int col, int layer)
        {
            if (row < 0 || row > tileLayout.MaxRow)
            {
                return false;
            }

            if (col < 0 || col > tileLayout.MaxCol)
            {
                return false;
            }

            if (layer < 0 || layer > tileLayout.MaxLayer)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// For example, a tile at row 3, column 4, layer 1 fills cells (3,4), (3,5), (4,4) and
        /// (4,5) on layer 1.
        /// </summary>
        public void SetTile(Tile tile)
        {
            tiles[tile.Row, tile.Col, tile.Layer] = tile;
            tiles[tile.Row, tile.Col + 1, tile.Layer] = tile;
            tiles[tile.Row + 1, tile.Col, tile.Layer] = tile;
            tiles[tile.Row + 1, tile.Col + 1, tile.Layer] = tile;
        }
        
        public void ClearTile(Tile tile)
        {
            tiles[tile.Row, tile.Col, tile.Layer] = null;
            tiles[tile.Row, tile.Col + 1, tile.Layer] = null;
            tiles[tile.Row + 1, tile.Col, tile.Layer] = null;
            tiles[tile.Row + 1, tile.Col + 1, tile.Layer] = null;
        }

        /// <summary>
        /// Negative indices read as empty, so a neighbour check at column -1 returns null. Indices
        /// past the array's size are not checked here.
        /// </summary>
        public Tile GetTileAt(int row, int col, int layer)
        {
            if (row < 0 || col < 0 || layer < 0)
            {
                return null;
            }

            return tiles[row, col, layer];
        }

        private bool GetIsTileOccupied(int row, int col, int layer)
        {
            return GetTileAt(row, col, layer) != null;
        }

        /// <summary>
        /// Because the footprint spans Col and Col+1, the left neighbour is column Col-1 and the
        /// right neighbour is Col+2, checked on both rows. For a tile at column 4, those are
        /// columns 3 and 6.
        /// </summary>
        private bool GetIsTileFree(Tile tile)
        {
            // blocked on both the left and the right side
            bool isLeftBlocked = GetIsTileOccupied(tile.Row, tile.Col - 1, tile.Layer) ||
                                 GetIsTileOccupied(tile.Row + 1, tile.Col - 1, tile.Layer);
            bool isRightBlocked = GetIsTileOccupied(tile.Row, tile.Col + 2, tile.Layer) ||
                                  GetIsTileOccupied(tile.Row + 1, tile.Col + 2, tile.Layer);
            if (isLeftBlocked && isRightBlocked)
            {
                return false;
            }
            
            // Any of the four footprint cells occupied on any higher layer makes the tile not
            // free, including a tile above that only partly overlaps.
            for (int i = tile.Layer+1; i <= tileLayout.MaxLayer; i++)
            {
                if (GetIsTileOccupied(tile.Row, tile.Col, i))
                {
                    return false;
                }
                
                if (GetIsTileOccupied(tile.Row, tile.Col + 1, i))
                {
                    return false;
                }
                
                if (GetIsTileOccupied(tile.Row + 1, tile.Col, i))
                {
                    return false;
                }
                
                if (GetIsTileOccupied(tile.Row + 1, tile.Col + 1, i))
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Returns true if either side, left or right, has an occupied cell on the tile's layer.
        /// </summary>
        private bool GetIsTileAdjacent(Tile tile)
        {
            // check left side of tile 
            if (GetIsTileOccupied(tile.Row, tile.Col - 1, tile.Layer) ||
                GetIsTileOccupied(tile.Row + 1, tile.Col - 1, tile.Layer))
            {
                return true;
            }
            
            // check right side of tile
            if (GetIsTileOccupied(tile.Row, tile.Col + 2, tile.Layer) ||
                GetIsTileOccupied(tile.Row + 1, tile.Col + 2, tile.Layer))
            {
                return true;
            }

            return false;
        }

        public TilesBase Clone()
        {
            return new TilesBase(this);
        }
    }
}
