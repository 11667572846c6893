using System.Linq;
using AlroVia.RoadTrip.MiniGames.BlockSlide;
using AlroVia.RoadTrip.MiniGames.BlockSlide.Solver;
using Xunit;
using Block = AlroVia.RoadTrip.MiniGames.BlockSlide.Block;
using Direction = AlroVia.RoadTrip.MiniGames.BlockSlide.Solver.Block.Direction;
using Orientation = AlroVia.RoadTrip.MiniGames.BlockSlide.Solver.Block.Orientation;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// J16: the block-slide layout loaded through GameManager, a two-wide key on row 2 and a
    /// three-high block in column 3 across its path, on the solver's board.
    /// </summary>
    public class BlockSlideTests : MiniGameTest
    {
        [Fact]
        public void TheSolverMovesTheBlockOutOfTheKeysWayToTheExit()
        {
            GameManager.ResourcePath = "MiniGames/BlockSlide/blockslide_00";
            var layout = GameManager.GetLayoutForBlockSlide();
            // The block prefabs the asset references.
            Set(layout.GridLayout[0], "prefab", Set(Prefab<Key>("Key"), "direction", Orientation.Horizontal, "width", 2, "height", 1));
            Set(layout.GridLayout[1], "prefab", Set(Prefab<Block>("Block"), "direction", Orientation.Vertical, "width", 1, "height", 3));

            var board = new Board();
            board.Populate(layout);
            Assert.False(board.GetIsCompleted());
            Assert.True(board.GetCanMove(board.Blocks[board.KeyIndex], Direction.Right, out var keyDistance));
            Assert.Equal(1, keyDistance);

            var moved = new Board(board);
            moved.MoveBlock(1, Direction.Up, 3);
            Assert.True(moved.GetIsCompleted());

            var solution = new Solver().Solve(board);
            Assert.Equal(1, solution.MoveCount);
            var last = solution.Moves.Last();
            Assert.Equal((1, Direction.Up, 3), (last.BlockIndex, last.BlockDirection, last.BlockDistance));
            Assert.True(last.GetIsCompleted());
        }
    }
}
