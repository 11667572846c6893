/*
 * Search node linking a board to its depth and parent node.
 */
namespace AlroVia.RoadTrip.MiniGames.BlockSlide.Solver
{
    public class BoardMove
    {
        public Board Board { get; set; }
        public int MoveCount { get; set; }
        public BoardMove PreviousMove { get; set; }
    }
}//(ns AlroVia.RoadTrip.MiniGames.BlockSlide.Solver)
