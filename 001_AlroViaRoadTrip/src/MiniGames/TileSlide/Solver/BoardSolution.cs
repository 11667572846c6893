/*
 * Holds a move count and the boards of a path as a stack.
 */
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.TileSlide.Solver
{
    public class BoardSolution
    {
        public int MoveCount { get; set; }
        public Stack<Board> Moves { get; set; }
    }
}
