/*
 * Keeps a row-by-column array of BoardTile references sized from the Grid and answers match-3
 * questions about it. It tells whether a tile type or a given tile would line up three at a cell,
 * which neighbouring tiles form a run, and which tiles lie along open lines or inside a square
 * area. Setup must run before any lookup, because every other method indexes the array it creates.
 * Run detection walks outward from a cell in both directions and stops at the first cell that is
 * out of bounds, empty, clearing or not matching. GetMatches then picks the horizontal or vertical
 * run and classifies it as a MatchType, while BoardLayoutInfo carries one serialized layout entry
 * with its tile type, lock and match type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = System.Random;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
	public class Board : MonoBehaviour
	{
		[SerializeField] private Grid grid;
		
		/// <summary>
		/// Indexed [row, col]; a null entry means the cell has no tile. Sized to grid.MaxRows by
		/// grid.MaxCols in Setup.
		/// </summary>
		private BoardTile[,] tiles;
		
		public void ClearBoard()
		{
			// Passing true also finds inactive child tiles, and DestroyImmediate removes them at
			// once rather than at the end of the frame. The tiles array is not touched here; Setup
			// is what allocates a fresh empty one.
			foreach (BoardTile tile in GetComponentsInChildren<BoardTile>(true))
			{
				DestroyImmediate(tile.gameObject);
			}
		}
		/// <summary>
		/// Allocates the array to the grid's current size, so it has to run again if the grid
		/// dimensions change; every cell starts empty.
		/// </summary>
		public void Setup()
		{
			tiles = new BoardTile[grid.MaxRows, grid.MaxCols];
			for (int row = 0; row < grid.MaxRows; row++)
			{
				for (int col = 0; col < grid.MaxCols; col++)
				{
					tiles[row, col] = null;
				}
			}
		}
		/// <summary>
		/// Visits tiles row by row, left to right, skipping empty cells.
		/// </summary>
		public void ForEach(Action<BoardTile> tileAction)
		{
			for (int row = 0; row < grid.MaxRows; row++)
			{
				for (int col = 0; col < grid.MaxCols; col++)
				{
					BoardTile tile = tiles[row, col];
					if (tile != null)
					{
						tileAction.Invoke(tile);
					}
				}
			}
		}
		/// <summary>
		/// A cell counts as free when it has no tile or its tile reports IsFree. GetTileAt and the
		/// accessors beside it do no bounds check, so indices outside the array throw
		/// IndexOutOfRangeException; GetTileAtChecked returns null there instead.
		/// </summary>
		public bool GetIsFree(int row, int col) => GetTileAt(row, col) == null || GetTileAt(row, col).IsFree;
		public bool GetIsEmpty(int row, int col) => GetTileAt(row, col) == null;
		public BoardTile GetTileAt(int row, int col) => tiles[row,col];
		public BoardTile GetTileAtChecked(int row, int col)
		{
			if (!grid.GetIsInsideGridBounds(row, col)) return null;
			return tiles[row,col];
		}
		public void SetTile(BoardTile tile, int row, int col) => tiles[row, col] = tile;
		public void ClearTile(int row, int col) => tiles[row,col] = null;
		/// <summary>
		/// Tests whether placing a tile named tileType at the cell would complete a line of three.
		/// The cell must be inside the grid and free there, and the counts give the number of
		/// matching neighbours on both sides. Example: matching names at col-1 and col+1 give a
		/// span from col-1 to col+1, a count of 2, so the result is true. The cell's own contents
		/// are never compared.
		/// </summary>
		public bool GetCanMatch(string tileType, int row, int col)
		{
			if (!grid.GetIsInsideGridBounds(row, col)) return false;
			if (!grid.GetIsFree(row, col)) return false;

			if (GetNumMatchesH(tileType, row, col) >= 2) return true;
			if (GetNumMatchesV(tileType, row, col) >= 2) return true;
			
			return false;
		}
		/// <summary>
		/// Same test for an existing tile placed at row, col. The target cell must hold an unlocked
		/// tile, and the counts pass allowSelf false, so the tile is never counted as its own
		/// neighbour.
		/// </summary>
		public bool GetCanMatch(BoardTile tile, int row, int col)
		{
			if (!grid.GetIsInsideGridBounds(row, col)) return false;
			if (!grid.GetIsFree(row, col)) return false;
			
			BoardTile tileA = tiles[row, col];
			if(tileA == null || tileA.IsLocked) return false;

			if (GetNumMatchesH(tile, row, col) >= 2) return true;
			if (GetNumMatchesV(tile, row, col) >= 2) return true;
			
			return false;
		}
		/// <summary>
		/// Decides whether the horizontal run wins. A horizontal run under 3 loses, and a vertical
		/// run under 3 lets horizontal win. After that the run with more power-up tiles wins, the
		/// longer run breaks a power-up tie, and a full tie falls to vertical. Example: H of 4 with
		/// one power-up against V of 3 with none gives horizontal.
		/// </summary>
		private bool GetMatchHorizOrVert(List<BoardTile> matchesH, List<BoardTile> matchesV)
		{
			if (matchesH.Count < 3) return false;
			if (matchesV.Count < 3) return true;

			int hPowerUpCount = matchesH.Count(tile => tile.IsPowerUp);
			int vPowerUpCount = matchesV.Count(tile => tile.IsPowerUp);

			if (hPowerUpCount != vPowerUpCount) return hPowerUpCount > vPowerUpCount;
			return matchesH.Count > matchesV.Count;
		}
		/// <summary>
		/// Finds the run through tile at its own Row and Col. Both neighbour lists get the tile
		/// appended, so the counts include it. With no neighbour in either direction, null is
		/// returned at once.
		/// </summary>
		public List<BoardTile> GetMatches(BoardTile tile, out MatchType matchType)
		{
			matchType = MatchType.None;
			
			List<BoardTile> matchesH = GetMatchesH(tile).ToList();
			List<BoardTile> matchesV = GetMatchesV(tile).ToList();

			if (matchesH.Count == 0 && matchesV.Count == 0) return null;
			
			matchesH.Add(tile);
			matchesV.Add(tile);

			int hCount = matchesH.Count;
			int vCount = matchesV.Count;
						
			bool isHMatch = GetMatchHorizOrVert(matchesH, matchesV);
			// Equal lengths override the power-up preference with a coin toss. If both lengths are
			// under 3, the chosen branch fails its test and null is returned.
			if (hCount == vCount)
			{
				// in this case do a fair coin toss for who wins between h or v	
				isHMatch = UnityEngine.Random.value <= 0.5f;
			}
			
			if (isHMatch)
			{
				if (hCount >= 3)
				{
					matchType = MatchType.Match3;
					// Locked tiles stay in the returned run but do not count toward the bonus
					// size. Example: H of 5 with one locked nets 4, so the result is MatchH
					// instead of MatchShock. With nothing locked, 5 or more gives MatchShock, and
					// a run of 3 stays Match3.
					hCount -= matchesH.Count(boardTile => boardTile.IsLocked);
					if (hCount == 4) matchType = MatchType.MatchH;
					if (vCount >= 3)
					{
						// When both directions reach 3, the tile is removed from the vertical list
						// before concatenation so it appears once, and the result is MatchBomb
						// whatever the lengths. The count checked for the other direction is its
						// raw length, locked tiles included.
						matchesV.Remove(tile);
						matchType = MatchType.MatchBomb;
						return matchesH.Concat(matchesV).ToList();
					}
					if (hCount >= 5) matchType = MatchType.MatchShock;
		
					return matchesH;
				}
			}
			else
			{
				if (vCount >= 3)
				{
					matchType = MatchType.Match3;
					vCount -= matchesV.Count(boardTile => boardTile.IsLocked);
					// Vertical counterpart of the horizontal branch: a net run of exactly 4 gives
					// MatchV.
					if (vCount == 4) matchType = MatchType.MatchV;
					if (hCount >= 3)
					{
						matchesH.Remove(tile);
						matchType = MatchType.MatchBomb;
						return matchesV.Concat(matchesH).ToList();
					}
					if (vCount >= 5) matchType = MatchType.MatchShock;
					
					return matchesV;
				}
			}
			
			return null;
		}
		/// <summary>
		/// Evaluates the run that tile would form if it sat at row, col, without moving it. The
		/// walks use allowSelf false, so the tile's current cell never counts and a walk that
		/// reaches it ends there. Classification follows the other overload.
		/// </summary>
		public List<BoardTile> GetMatches(BoardTile tile, int row, int col, out MatchType matchType)
		{
			matchType = MatchType.None;
			
			List<BoardTile> matchesH = GetMatchesH(tile, row, col).ToList();
			List<BoardTile> matchesV = GetMatchesV(tile, row, col).ToList();

			if (matchesH.Count == 0 && matchesV.Count == 0) return null;
			
			matchesH.Add(tile);
			matchesV.Add(tile);

			int hCount = matchesH.Count;
			int vCount = matchesV.Count;
						
			bool isHMatch = GetMatchHorizOrVert(matchesH, matchesV);

			if (matchesH.Count == matchesV.Count)
			{
				// in this case do a fair coin toss for who wins between h or v	
				isHMatch = UnityEngine.Random.value <= 0.5f;
			}
				
			if (isHMatch)
			{
				if (hCount >= 3)
				{
					matchType = MatchType.Match3;
					hCount -= matchesH.Count(boardTile => boardTile.IsLocked);
					if (hCount == 4) matchType = MatchType.MatchH;
					if (vCount >= 3)
					{
						matchesV.Remove(tile);
						matchType = MatchType.MatchBomb;
						return matchesH.Concat(matchesV).ToList();
					}
					if (hCount >= 5) matchType = MatchType.MatchShock;
					
					return matchesH;
				}
			}
			else
			{
				if (vCount >= 3)
				{
					matchType = MatchType.Match3;
					vCount -= matchesV.Count(boardTile => boardTile.IsLocked);
					if (vCount == 4) matchType = MatchType.MatchV;
					if (hCount >= 3)
					{
						matchesH.Remove(tile);
						matchType = MatchType.MatchBomb;
						return matchesV.Concat(matchesH).ToList();
					}
					if (vCount >= 5) matchType = MatchType.MatchShock;
					return matchesV;
				}
			}
			
			return null;
		}
		/// <summary>
		/// Lazy iterator that yields matching tiles above the cell, nearest first, then those
		/// below, nearest first; the start cell itself is never yielded. Callers materialize it
		/// with ToList.
		/// </summary>
		private IEnumerable<BoardTile> GetMatchesV(BoardTile tile, int row, int col)
		{
			int topRow = row;
			while (topRow > 0 && GetIsMatch(tile, topRow - 1, col, false))
			{
				topRow--;
				yield return tiles[topRow , col];
			}
			
			int bottomRow = row;
			while (bottomRow < grid.MaxRows - 1 && GetIsMatch(tile, bottomRow + 1, col, false))
			{
				bottomRow++;
				yield return tiles[bottomRow, col];
			}
		}
		/// <summary>
		/// Uses the tile's own position with allowSelf true; the start cell is never tested, since
		/// each walk begins at its neighbour.
		/// </summary>
		private IEnumerable<BoardTile> GetMatchesV(BoardTile tile)
		{
			int col = tile.Col;

			int topRow = tile.Row;
			while (topRow > 0 && GetIsMatch(tile, topRow - 1, col, true))
			{
				topRow--;
				yield return tiles[topRow , col];
			}

			int bottomRow = tile.Row;
			while (bottomRow < grid.MaxRows - 1 && GetIsMatch(tile, bottomRow + 1, col, true))
			{
				bottomRow++;
				yield return tiles[bottomRow, col];
			}
		}
		/// <summary>
		/// Returns how many matching neighbours sit above and below in unbroken runs, not counting
		/// the cell itself. Example: a span from row-1 to row+2 gives 3.
		/// </summary>
		private int GetNumMatchesV(BoardTile tile, int row, int col)
		{
			int topRow = row;
			while (topRow > 0 && GetIsMatch(tile, topRow - 1, col, false))
			{
				topRow--;
			}
			
			int bottomRow = row;
			while (bottomRow < grid.MaxRows - 1 && GetIsMatch(tile, bottomRow + 1, col, false))
			{
				bottomRow++;
			}

			return bottomRow - topRow;
		}
		private int GetNumMatchesV(string tileType, int row, int col)
		{
			int topRow = row;
			while (topRow > 0 && GetIsMatch(tileType, topRow - 1, col))
			{
				topRow--;
			}
			
			int bottomRow = row;
			while (bottomRow < grid.MaxRows - 1 && GetIsMatch(tileType, bottomRow + 1, col))
			{
				bottomRow++;
			}

			return bottomRow - topRow;
		}

		private IEnumerable<BoardTile> GetMatchesH(BoardTile tile, int row, int col)
		{
			int leftCol = col;

			while (leftCol > 0 && GetIsMatch(tile, row, leftCol - 1, false))
			{
				leftCol--;
				yield return tiles[row, leftCol];
			}

			int rightCol = col;
			while (rightCol < grid.MaxCols - 1 && GetIsMatch(tile, row, rightCol + 1, false))
			{
				rightCol++;
				yield return tiles[row, rightCol];
			}
		}
		private IEnumerable<BoardTile> GetMatchesH(BoardTile tile)
		{
			int row = tile.Row;
			int leftCol = tile.Col;

			while (leftCol > 0 && GetIsMatch(tile, row, leftCol - 1, true))
			{
				leftCol--;
				yield return tiles[row, leftCol];
			}

			int rightCol = tile.Col;
			while (rightCol < grid.MaxCols - 1 && GetIsMatch(tile, row, rightCol + 1, true))
			{
				rightCol++;
				yield return tiles[row, rightCol];
			}
		}
		/// <summary>
		/// Horizontal count that matches by GameObject name instead of BoardTile.GetIsMatch.
		/// </summary>
		private int GetNumMatchesH(string tileType, int row, int col)
		{
			int leftCol = col;
			while (leftCol > 0 && GetIsMatch(tileType, row, leftCol - 1))
			{
				leftCol--;
			}

			int rightCol = col;
			while (rightCol < grid.MaxCols - 1 && GetIsMatch(tileType, row, rightCol + 1))
			{
				rightCol++;
			}

			return rightCol - leftCol;
		}
		private int GetNumMatchesH(BoardTile tile, int row, int col)
		{
			int leftCol = col;
			while (leftCol > 0 && GetIsMatch(tile, row, leftCol - 1, false))
			{
				leftCol--;
			}

			int rightCol = col;
			while (rightCol < grid.MaxCols - 1 && GetIsMatch(tile, row, rightCol + 1, false))
			{
				rightCol++;
			}
			
			return rightCol - leftCol;
		}
		/// <summary>
		/// Bounds are checked here too, so the walks never index outside the array. Empty and
		/// clearing cells end a run, and the final comparison is left to the tile in the cell, with
		/// tileA as its argument.
		/// </summary>
		private bool GetIsMatch(BoardTile tileA, int row, int col, bool allowSelf = true)
		{
			if (row < 0 || row >= grid.MaxRows || col < 0 || col >= grid.MaxCols) return false;
			BoardTile tileB = tiles[row, col];
			if (tileB == null) return false;
			if(!allowSelf && tileB == tileA) return false;
			if (tileB.IsClearing) return false;


			return tileB.GetIsMatch(tileA);
		}
		private bool GetIsMatch(string tileType, int row, int col)
		{
			if (row < 0 || row >= grid.MaxRows || col < 0 || col >= grid.MaxCols) return false;
			BoardTile tileB = tiles[row, col];
			if (tileB == null) return false;
			if (tileB.IsClearing) return false;

			// Compares the tile's GameObject name exactly, case included, with the type string.
			return tileB.name.Equals(tileType);
		}
		
		/// <summary>
		/// Collects tiles along the open column through the cell. It walks up and then down while
		/// the Grid reports the next cell free, ignores tile types and skips empty cells. The order
		/// is upward nearest first, then the cell's own tile, then downward.
		/// </summary>
		public IEnumerable<BoardTile> GetTilesV(int row, int col)
		{
			int topRow = row;
			while (topRow > 0 && grid.GetIsFree(topRow - 1, col))
			{
				topRow--;
				BoardTile tile = GetTileAt(topRow, col);
				if(tile != null) yield return tile;
			}
			
			BoardTile mainTile = GetTileAt(row, col);
			if(mainTile != null) yield return mainTile;

			int bottomRow = row;
			while (bottomRow < grid.MaxRows - 1 && grid.GetIsFree(bottomRow + 1, col))
			{
				bottomRow++;
				BoardTile tile = GetTileAt(bottomRow, col);
				if(tile != null) yield return tile;
			}
		}
		public IEnumerable<BoardTile> GetTilesH(int row, int col)
		{
			int leftCol = col;
			while (leftCol > 0 && grid.GetIsFree(row, leftCol - 1))
			{
				leftCol--;
				BoardTile tile = GetTileAt(row, leftCol);
				if(tile != null) yield return tile;
			}

			BoardTile mainTile = GetTileAt(row, col);
			if(mainTile != null) yield return mainTile;

			int rightCol = col;
			while (rightCol < grid.MaxCols - 1 && grid.GetIsFree(row, rightCol + 1))
			{
				rightCol++;
				BoardTile tile = GetTileAt(row, rightCol);
				if(tile != null) yield return tile;
			}
		}
		
		/// <summary>
		/// Scans the square of side 2*size+1 centred on the cell, clipped to the grid, row by row.
		/// Size 1 covers up to 9 cells, size 0 only the cell itself, and a negative size yields
		/// nothing.
		/// </summary>
		public IEnumerable<BoardTile> GetTilesInArea(int row, int col, int size)
		{
			for (int r = -size; r <= size; r++)
			{
				for (int c = -size; c <= size; c++)
				{
					int rowCheck = row + r;
					int colCheck = col + c;
					if (grid.GetIsInsideGridBounds(rowCheck, colCheck))
					{
						BoardTile tile = tiles[rowCheck, colCheck];
						if (tile != null)
						{
							yield return tile;
						}
					}
				}
			}
		}

		/// <summary>
		/// True only when every present tile reports IsClearable; an empty board counts as
		/// completed.
		/// </summary>
		public bool GetAllClearingCompleted()
		{
			for (int r = 0; r < grid.MaxRows; r++)
			{
				for (int c = 0; c < grid.MaxCols; c++)
				{
					BoardTile tile = tiles[r, c];
					if (tile != null && !tile.IsClearable)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Matches on GameObject name, scanning row by row.
		/// </summary>
		public IEnumerable<BoardTile> GetTilesOfType(string tileType)
		{
			for (int r = 0; r < grid.MaxRows; r++)
			{
				for (int c = 0; c < grid.MaxCols; c++)
				{
					BoardTile tile = tiles[r, c];
					if (tile != null && tile.name == tileType)
					{
						yield return tile;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Serialized layout entry whose row and col come from LayoutInfo. IsLocked is derived, true
	/// for any LockType other than None.
	/// </summary>
	[Serializable]
	public class BoardLayoutInfo : LayoutInfo
	{
		[SerializeField] private string tileType;
		[SerializeField] private LockType lockType;
		[SerializeField] private MatchType matchType;
		
		public string TileType => tileType;
		public bool IsLocked => LockType != LockType.None;
		public MatchType MatchType => matchType;
		public LockType LockType => lockType;

		public override string ToString()
		{
			return $"{tileType}: r{row} c{col} locked {LockType}";
		}
	}
}
