/*
 * Builds the tile slide mini game in code and checks two ways to finish it: clicking the solver's
 * moves one by one, and pressing the hint button so the game replays a solution by itself.
 * Shuffled sets up the layout, the view and the controller, runs the engine until every tile takes
 * input, and hands the tiles over. The first test rebuilds the board from each tile's row, column
 * and value and passes it to the solver.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.TileSlide;
using AlroVia.RoadTrip.UI;
using AlroVia.RoadTrip.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Board = AlroVia.RoadTrip.MiniGames.TileSlide.Solver.Board;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>J17: the 3x3 tile slide of the layout loaded through GameManager, shuffled, then solved by the solver's moves.</summary>
    public class TileSlideTests : MiniGameTest
    {
        [Fact]
        public void TheShuffledBoardIsSolvedMoveByMoveWithTheSolversSolution()
        {
            var tiles = Shuffled(out var view);

            // The board as the shuffle left it.
            var cells = new List<byte>(new byte[9]);
            foreach (var tile in tiles)
            {
                // A tile at row 1, column 2 goes into cell 1 × 3 + 2 = 5.
                cells[tile.Row * 3 + tile.Col] = (byte)tile.Value;
            }
            var board = new Board(3, Board.Heuristic.Manhattan);
            board.Populate(cells);
            // A board that was already solved would leave the rest of the test proving nothing.
            Assert.False(board.GetIsCompleted());
            var solution = new RoadTrip.MiniGames.TileSlide.Solver.Solver().Solve(board);
            // The move list holds one entry more than the move count, and the loop below skips its
            // first entry.
            Assert.Equal(solution.MoveCount, solution.Moves.Count - 1);

            foreach (var move in solution.Moves.Skip(1))
            {
                // Each move names the value of the tile to slide, so the tile with that value is
                // clicked.
                ClickOn(tiles.Single(tile => tile.Value == move.CellValue));
                EngineLoop.Run(10);
            }
            Assert.True(tiles.All(tile => tile.GetIsAtOrigin()));
            // Centred like the columns: the rows from the top at 100, 0 and -100.
            Assert.Equal(new[] { 100f, 0f, -100f }, tiles.Where(tile => tile.Col == 0).OrderBy(tile => tile.Row).Select(tile => tile.RectTransform.anchoredPosition.y));
            // After the last move the engine runs on so the score and the completion dialog can
            // appear; 100 is the completionScore.
            EngineLoop.Run(90);
            Assert.Equal("100", Text(view, "Score"));
            Assert.NotNull(Shown<RoadTrip.Views.DialogMiniGameComplete>());
        }

        [Fact]
        public void TheHintReplaysTheSolutionWithInputHeldOffUntilThePuzzleIsComplete()
        {
            var tiles = Shuffled(out var view);
            Assert.True(view.HintButton.interactable && view.IsInteractable);
            view.HintButton.onClick.Invoke();
            // The solver works on a thread of its own while the popup shows: those frames come at the game's pace, 60 a second.
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(16); return view.GetComponentInChildren<PopupMiniGame>() == null; }, 600));

            // Neither a tile nor the view takes input again before the replay has solved the board.
            Assert.True(EngineLoop.RunUntil(() => view.IsInteractable || tiles.Any(tile => tile.IsInteractable) || tiles.All(tile => tile.GetIsAtOrigin()), 600));
            // With input still off here, the wait can only have ended because the board was
            // solved, so input stayed held until then.
            Assert.False(view.IsInteractable || tiles.Any(tile => tile.IsInteractable));
            EngineLoop.Run(90);
            Assert.NotNull(Shown<RoadTrip.Views.DialogMiniGameComplete>());
        }

        /// <summary>The 3x3 layout on the controller, played until the shuffle hands the tiles over.</summary>
        private Tile[] Shuffled(out RoadTrip.Views.TileSlide view)
        {
            var mode = Set(ScriptableObject.CreateInstance<GameMode>(), "helpMenu", ScriptableObject.CreateInstance<HelpMenu>());
            GameManager.LoadGreetings(mode, "State", null, Art(100, 100), null, null);
            GameManager.Map = "bonusMap";
            GameManager.ResourcePath = "MiniGames/TileSlide/tileslide_00";
            // An orthographic size of 300 shows 600 units from top to bottom, enough for three
            // rows of 100.
            Camera.main.orthographicSize = 300f;
            view = MiniGameView<RoadTrip.Views.TileSlide>();
            Set(view, "panelMoves", Counter<PanelMiniGame>(view, "InPosition"), "restartButtonContainer", ButtonIn(view, "Restart"));
            var grid = Add<RectTransform>("Grid");
            var popup = Prefab<PopupMiniGame>("Popup");
            Add<RoadTrip.Controllers.TileSlide>("TileSlide", "tileSlideView", view, "grid", grid, "tilePrefab", TilePrefab(),
                "tileSize", new Vector2(100f, 100f), "moveDuration", 0.1f, "completionScore", 100, "skipDialogs", true,
                "popupMiniGame", Set(popup, "label", Child<UIMultiTextGroup>(popup, "Label")));
            Play();
            var tiles = grid.GetComponentsInChildren<Tile>();
            // The tiles are collected once, right after Play, and the wait of up to 600 frames
            // ends when every one of them takes input.
            Assert.True(EngineLoop.RunUntil(() => tiles.All(tile => tile.IsInteractable), 600));
            return tiles;
        }

        private static Sprite Art(int width, int height) =>
            Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);

        private Tile TilePrefab()
        {
            var tile = Prefab<Tile>("Tile");
            // The collider matches tileSize so a click anywhere on a tile hits it.
            tile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
            return Set(tile, "shadow", Child<Image>(tile, "Shadow"), "background", Child<Image>(tile, "Background"),
                "highlight", Child<Image>(tile, "Highlight"), "overlay", Child<Image>(tile, "Overlay"),
                "indexLabel", Child<TextMeshProUGUI>(tile, "Index"), "highlightDuration", 0.1f);
        }
    }
}
