/*
 * Chains a board to the BoardMove before it and to a step count; BoardMoveComparer orders entries
 * by the board's Distance alone and does not look at MoveCount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.TileSlide.Solver
{
    public class BoardMove
    {
        public Board Board { get; set; }
        public int MoveCount { get; set; }
        public BoardMove PreviousMove { get; set; }

        public class BoardMoveComparer : IComparer<BoardMove>
        {
            public int Compare(BoardMove x, BoardMove y)
            {
                return x.Board.Distance.CompareTo(y.Board.Distance);
            }
        }
    }
}
