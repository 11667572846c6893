/*
 * Finds a chain of boards from a start board to a completed one by best-first search. Open moves
 * sit in an interval heap ordered by BoardMoveComparer, and each move links back to the move it
 * came from, so the winning move can be walked back into the full path.
 */
using System.Collections.Generic;
using System.Linq;
using C5;

namespace AlroVia.RoadTrip.MiniGames.TileSlide.Solver
{
	public class Solver
	{
		/// <summary>
		/// https://en.wikipedia.org/wiki/Sliding_puzzle
		/// https://en.wikipedia.org/wiki/A*_search_algorithm
		/// </summary>
		public BoardSolution Solve(Board initialBoard)
		{
			IntervalHeap<BoardMove> open = new IntervalHeap<BoardMove>(
				100,
				new BoardMove.BoardMoveComparer());

			// Boards are marked as seen when first queued, not when expanded, so a board reached
			// again by a longer path is never queued twice.
			HashSet<Board> closed = new HashSet<Board>();

			open.Add(new BoardMove
			{
				Board = initialBoard,
				MoveCount = 0,
				PreviousMove = null
			});

			while (open.Count != 0)
			{
				BoardMove current = open.DeleteMin();

				if (current.Board.GetIsCompleted())
				{
					// Walking PreviousMove runs from the completed board back to the start;
					// pushing onto a stack makes the start board come out first.
					Stack<Board> moves = new Stack<Board>(current.MoveCount);
					for (var boardMove = current; boardMove != null; boardMove = boardMove.PreviousMove)
					{
						moves.Push(boardMove.Board);
					}

					return new BoardSolution { MoveCount = current.MoveCount, Moves = moves };
				}

				IOrderedEnumerable<Board> orderedMoves = current.Board.GetMoves().OrderBy(board => board.Distance);
				foreach (Board board in orderedMoves)
				{
					if (closed.Contains(board) == false)
					{
						closed.Add(board);
						open.Add(new BoardMove
						{
							Board = board,
							MoveCount = current.MoveCount + 1,
							PreviousMove = current
						});
					}
				}
			}

			// Reached when every reachable board has been queued and none of them is completed.
			return null;
		}
	}
}
