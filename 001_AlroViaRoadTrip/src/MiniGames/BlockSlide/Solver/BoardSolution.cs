/*
 * Solve result: move count and boards, start on top, solved state at bottom.
 */
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide.Solver
{
    public class BoardSolution
    {
        public int MoveCount { get; set; }
        public Stack<Board> Moves { get; set; }
    }
}//(ns AlroVia.RoadTrip.MiniGames.BlockSlide.Solver)
