/*
 * Checks the block-slide solver and the mini-game on one layout. The first test builds a Board
 * from the layout asset, checks a move and completion on a board built from it, and has the Solver
 * find the one-move solution. The second builds the view, grid, top edge and exit around a
 * BlockSlide controller and starts the game. It then rebuilds a Board from the live blocks,
 * replays the solver's moves as mouse drags, slides the key out and checks the score and the saved
 * record. Both tests swap the layout's block prefabs for ones made by BlockPrefab before use.
 */
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.BlockSlide;
using AlroVia.RoadTrip.MiniGames.BlockSlide.Solver;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.UI;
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
            // The resource path is set before the layout is asked for, in both tests.
            var layout = GameManager.GetLayoutForBlockSlide();
            // The block prefabs the asset references.
            Set(layout.GridLayout[0], "prefab", BlockPrefab<Key>(Orientation.Horizontal, 2, 1));
            // Entry 0 is the key, two cells wide and one high, and entry 1 the vertical block, one
            // wide and three high.
            Set(layout.GridLayout[1], "prefab", BlockPrefab<Block>(Orientation.Vertical, 1, 3));

            var board = new Board();
            board.Populate(layout);
            Assert.False(board.GetIsCompleted());
            // The key can go right by 1 cell, up to the block in its path, so the board is not
            // completed yet.
            Assert.True(board.GetCanMove(board.Blocks[board.KeyIndex], Direction.Right, out var keyDistance));
            Assert.Equal(1, keyDistance);

            var moved = new Board(board);
            // Moving block 1 up by 3 cells clears the key's row, and that alone completes the
            // board.
            moved.MoveBlock(1, Direction.Up, 3);
            Assert.True(moved.GetIsCompleted());

            var solution = new Solver().Solve(board);
            // The solution takes one move, and its last entry is that same move, block 1 up by 3,
            // and reads as completed.
            Assert.Equal(1, solution.MoveCount);
            var last = solution.Moves.Last();
            Assert.Equal((1, Direction.Up, 3), (last.BlockIndex, last.BlockDirection, last.BlockDistance));
            Assert.True(last.GetIsCompleted());
        }

        [Fact]
        public void TheSolversMovesDraggedOnTheBlocksLetTheKeySlideOutThroughTheExit()
        {
            var mode = ScriptableObject.CreateInstance<GameMode>();
            mode.name = "blockslide";
            // The greetings are given a level info whose mode is named blockslide; the score of
            // the mini-game is later read from scene1's level 0 record.
            GameManager.LoadGreetings("scene1", "State", new SceneLevelInfo { GameMode = mode }, null, null, null, null);
            GameManager.ResourcePath = "MiniGames/BlockSlide/blockslide_00";
            var layout = GameManager.GetLayoutForBlockSlide();
            Set(layout.GridLayout[0], "prefab", BlockPrefab<Key>(Orientation.Horizontal, 2, 1));
            Set(layout.GridLayout[1], "prefab", BlockPrefab<Block>(Orientation.Vertical, 1, 3));
            // An orthographic size of 400 shows 800 units of height, enough for the 600-unit grid
            // to fit on screen.
            Camera.main.orthographicSize = 400f;
            var view = MiniGameView<RoadTrip.Views.BlockSlide>();
            Set(view, "panelMoves", Counter<PanelMiniGame>(view, "Moves"), "restartButtonContainer", ButtonIn(view, "Restart"));
            var grid = Add<RectTransform>("Grid");
            // The 6 x 6 grid of 100-unit cells around the origin: its top edge, and the exit to the right of the key's row.
            var top = Add<EdgeCollider2D>("Top").transform;
            (top.localPosition, top.localScale) = (new Vector3(0f, 300f), new Vector3(600f, 1f, 1f));
            // The exit trigger is one 100-unit cell centred at x 350, just right of the grid's
            // right edge at 300, and at y -50, the centre of the key's row.
            var exit = Add<BoxCollider2D>("exit");
            (exit.size, exit.isTrigger, exit.transform.localPosition) = (new Vector2(100f, 100f), true, new Vector3(350f, -50f));
            // Each move animates for 0.05 seconds, the key leaving through the exit scores 500,
            // and skipDialogs is set to true.
            Add<RoadTrip.Controllers.BlockSlide>("BlockSlide", "blockSlideView", view, "grid", grid, "blockSize", new Vector2(100f, 100f),
                "maxRows", 6, "maxCols", 6, "duration", 0.05f, "exitScore", 500, "skipDialogs", true);
            Play();
            var blocks = grid.GetComponentsInChildren<Block>().ToList();
            // The board is built from the live blocks only once every block takes input.
            Assert.True(EngineLoop.RunUntil(() => blocks.All(block => block.IsInteractable), 600));

            var board = new Board();
            board.Populate(blocks);
            foreach (var move in new Solver().Solve(board).Moves.Skip(1))
            {
                // The Direction value indexes up, down, left and right in this order, so the drag
                // matches the move only while the enum keeps that order.
                Slide(blocks[move.BlockIndex], new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right }[(int)move.BlockDirection]);
                // After each drag the live block must sit at the row and column the solver's board
                // has for it.
                Assert.Equal((move.Blocks[move.BlockIndex].Row, move.Blocks[move.BlockIndex].Col), (blocks[move.BlockIndex].Row, blocks[move.BlockIndex].Col));
            }
            // Block 0, the key, is dragged right towards the exit, and 150 steps give it time to
            // slide out.
            Slide(blocks[0], Vector2.right);
            EngineLoop.Run(150);

            Assert.Equal("500", Text(view, "Score"));
            Assert.NotNull(Shown<RoadTrip.Views.DialogMiniGameComplete>());
            Close<RoadTrip.Views.DialogMiniGameComplete>();
            // The exit score of 500 reaches the saved record of scene1, level 0.
            Assert.Equal(500, Progress.GetPlayerLevelProgress("scene1", 0).Score);
        }

        /// <summary>A drag on the block, from its middle a few pixels along direction, as the mouse would give it.</summary>
        private static void Slide(Block block, Vector2 direction)
        {
            // The press lands on the block's screen point; one step later the mouse is 10 pixels
            // along the direction, then it is released and 30 steps let the move play out.
            InputSimulation.MousePosition = ScreenPoint(block);
            InputSimulation.PressMouseButton(0);
            EngineLoop.Step();
            InputSimulation.MousePosition = ScreenPoint(block) + (Vector3)(direction * 10f);
            EngineLoop.Step();
            InputSimulation.ReleaseMouseButton(0);
            EngineLoop.Run(30);
        }

        private T BlockPrefab<T>(Orientation direction, int width, int height) where T : Block
        {
            var block = Prefab<T>(typeof(T).Name);
            // The collider covers the block in 100-unit cells, 200 by 100 for the two-wide key and
            // 100 by 300 for the three-high block.
            block.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width * 100f, height * 100f);
            // The Shadow, Normal and Over images are taken from child objects of those names in
            // the prefab.
            return Set(block, "direction", direction, "width", width, "height", height, "shadow", Child<Image>(block, "Shadow"),
                "normal", Child<Image>(block, "Normal"), "over", Child<Image>(block, "Over"));
        }
    }
}
