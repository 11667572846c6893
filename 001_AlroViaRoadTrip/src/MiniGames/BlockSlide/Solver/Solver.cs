/*
 * Finds a shortest solution by breadth-first search over board states, where each full slide of
 * one block counts as one move. Boards are queued with their depth and parent, and a child already
 * in the visited set, matched by Id, is skipped. The first completed board dequeued ends the
 * search; null means every reachable state was tried.
 */
using System;
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide.Solver
{
    public class Solver
    {
        public BoardSolution Solve(Board initialBoard)
        {
            var queue = new Queue<BoardMove>(1024);
            var visited = new HashSet<Board>();

            queue.Enqueue(new BoardMove { Board = initialBoard, MoveCount = 0, PreviousMove = null });

            while (queue.Count != 0)
            {
                var boardMove = queue.Dequeue();
                if (boardMove.Board.GetIsCompleted())
                {
                    // Construct the solution path.
                    var moves = new Stack<Board>(boardMove.MoveCount);

                    var step = boardMove;
                    while (step != null)
                    {
                        moves.Push(step.Board);
                        step = step.PreviousMove;
                    }

                    return new BoardSolution { MoveCount = boardMove.MoveCount, Moves = moves };
                }

                foreach (var move in boardMove.Board.GetMoves())
                {
                    // Avoid cyclical solutions.
                    if (!visited.Contains(move))
                    {
                        visited.Add(move);
                        queue.Enqueue(new BoardMove
                        {
                            Board = move,
                            MoveCount = boardMove.MoveCount + 1,
                            PreviousMove = boardMove
                        });
                    }
                }
            }
            return null;
        }
    }
}//(ns AlroVia.RoadTrip.MiniGames.BlockSlide.Solver)
