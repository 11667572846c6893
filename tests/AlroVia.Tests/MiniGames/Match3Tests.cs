/*
 * Plays match-3 levels on a small layout loaded through GameManager on the bonus map. Each test
 * first calls Start with a goal, score and move targets, and optional power-ups placed on given
 * cells. Start writes the test's tile types, goal and targets onto the loaded layout, builds the
 * view, grid, board and controller, then calls Play and Settle, and stores board and view in the
 * fields the tests read. The tests drag from one tile to another and step frames so that swaps,
 * clears and refills can run before the board, counters and dialogs are checked.
 */
using System.Collections.Generic;
using AlroVia.RoadTrip.MiniGames.Match3;
using AlroVia.RoadTrip.MiniGames.Match3.Goals;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Grid = AlroVia.RoadTrip.MiniGames.Match3.Grid;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>
    /// J15: match-3 on the 3x3 layout loaded through GameManager (row 0 at the bottom):
    /// red blue green / green red red / red green blue. Swapping the top-left red down makes the
    /// middle row red.
    /// </summary>
    public class Match3Tests : MiniGameTest
    {
        /// <summary>
        /// Both fields are assigned by Start, so every test must call it before reading either one.
        /// </summary>
        private Board board;
        private RoadTrip.Views.Match3 view;

        [Fact]
        public void ASwapThatMakesAMatchClearsItScoresAndCompletesTheGoal()
        {
            var layout = Start(ScriptableObject.CreateInstance<ClearTilesInNMovesGoal>());
            // The three references are taken before the swap; once the match clears them they
            // compare equal to null, whatever the refill then puts in their cells.
            var reds = new[] { board.GetTileAt(2, 0), board.GetTileAt(1, 1), board.GetTileAt(1, 2) };

            Drag(board.GetTileAt(2, 0), board.GetTileAt(1, 0));
            EngineLoop.Run(120);

            Assert.All(reds, tile => Assert.True(tile == null));
            // The single Match3 in the scoring table is worth 30; the check also allows a higher
            // score from anything the refill adds.
            Assert.True(int.Parse(Text(view, "Score")) >= 30);
            // The goal allowed five moves and the one swap used one of them.
            Assert.Equal("4", Text(view, "MovesCount"));
            Assert.Equal(3, layout.TileTargetInfos[0].ClearedCount);
            Assert.NotNull(Shown<DialogMiniGameComplete>());
        }

        [Fact]
        public void ASwapWithoutAMatchGoesBackAndTheLastMoveRunsOut()
        {
            Start(ScriptableObject.CreateInstance<MinScoreInNMovesGoal>(), 1000, 1);
            var blue = board.GetTileAt(0, 1);

            // This swaps the tile with its right-hand neighbour in row 0, which makes no line, so
            // the tile returns to its cell and no move is spent.
            Drag(blue, board.GetTileAt(0, 2));
            Settle();
            Assert.Equal(blue, board.GetTileAt(0, 1));
            Assert.Equal("1", Text(view, "MovesCount"));

            // The matching swap uses the only move, and its score stays short of the 1000 target,
            // so the level is lost.
            Drag(board.GetTileAt(2, 0), board.GetTileAt(1, 0));
            EngineLoop.Run(120);
            Assert.Equal("0", Text(view, "MovesCount"));
            Assert.NotNull(Shown<RoadTrip.Views.DialogNotification>());

            Close<RoadTrip.Views.DialogNotification>();
            Assert.True(GameManager.IsPuzzleSkipped);
            Assert.Empty(board.GetComponentsInChildren<BoardTile>());
        }

        [Fact]
        public void ABombBesideAMatchingPowerUpStaysAPlainBombWhenTheMovesAreScanned()
        {
            // The two reds of the middle row: a bomb and a horizontal line.
            Start(ScriptableObject.CreateInstance<ClearTilesInNMovesGoal>(), 0, 5, (1, 1, MatchType.MatchBomb), (1, 2, MatchType.MatchH));
            // Only swapping the two makes a blast wave; listing the moves at the start does not.
            Assert.False(board.GetTileAt(1, 1).IsBlastWave);
        }

        /// <summary>The layout with its goal, tile types and power-ups (row, column, type), as the asset references them, and the scene.</summary>
        private Match3Layout Start(GoalBase goal, int score = 0, int moves = 5, params (int Row, int Col, MatchType Type)[] powerUps)
        {
            // The refills draw tile types at random: the same draws each run.
            Random.InitState(1);
            GameManager.Map = "bonusMap";
            GameManager.ResourcePath = "MiniGames/Match3/match3_00";
            // The values written below go onto the loaded layout before Play, so the controller
            // reads this test's goal, tile types, targets and power-ups.
            var layout = GameManager.GetLayoutForMatch3();
            var types = ScriptableObject.CreateInstance<TileTypes>();
            var infos = new List<TileTypeInfo>();
            // Only the names are set; these three types cover the colours the layout places.
            foreach (var name in new[] { "red", "green", "blue" })
            {
                infos.Add(Set(new TileTypeInfo(), "name", name));
            }
            Set(types, "tileTypeInfos", infos);
            Set(layout, "goal", goal, "tileTypes", types, "targets", Set(new GoalTargets(), "score", score, "moves", moves));
            foreach (var (row, col, type) in powerUps)
            {
                // Each power-up tuple addresses a cell by row and then column, the same order
                // GetBoardLayoutInfo and GetTileAt take.
                Set(layout.GetBoardLayoutInfo(row, col), "matchType", type);
            }

            view = MiniGameView<RoadTrip.Views.Match3>();
            var target = Counter<PanelMatch3>(view, "Target");
            Set(view, "panelMoves", Counter<PanelMiniGame>(view, "Moves"), "panelTargetScore", Counter<PanelMiniGame>(view, "MinScore"),
                "targetPanels", new List<PanelMatch3> { Set(target, "target", Child<Image>(target, "Image")) });
            var gridTile = Prefab<GridTile>("GridTile");
            Set(gridTile, "spriteRenderer", SpriteIn(gridTile, "Sprite"), "shadowSpriteRenderer", SpriteIn(gridTile, "Shadow"));
            // A tile size of one unit matches the plain BoxCollider2D on each board tile, whose
            // default size is one unit square.
            var grid = Add<Grid>("Grid", "gridTilePrefab", gridTile, "tileSize", Vector3.one);
            board = Add<Board>("Board", "grid", grid);
            // Only Match3 is scored, at 30; any other match type has no entry in this table.
            var scoring = Set(ScriptableObject.CreateInstance<Scoring>(), "scoreInfos",
                new List<ScoreInfo> { Set(new ScoreInfo(), "matchType", MatchType.Match3, "score", 30) });
            // Every duration is 0.1 seconds or less so that a swap, its clear and the refill
            // finish within the frames the tests step.
            Add<RoadTrip.Controllers.Match3>("Match3", "match3View", view, "grid", grid, "board", board, "scoring", scoring,
                "boardTilePrefab", TilePrefab(), "fadeOut", 0.1f, "preFillTime", 0.1f, "fillTime", 0.1f, "swapTime", 0.1f,
                "swapDelayTime", 0.1f, "clearDelayTime", 0.05f, "skipDialogs", true);
            Play();
            Settle();
            return layout;
        }

        private BoardTile TilePrefab()
        {
            var tile = Prefab<BoardTile>("BoardTile");
            tile.gameObject.AddComponent<BoxCollider2D>();
            var bomb = Child<DirectionalBomb>(tile, "Bomb");
            // Each arrow child is assigned to the DirectionalBomb field of the same name.
            foreach (var arrow in new[] { "left", "right", "up", "down" })
            {
                Set(bomb, arrow, Child<Transform>(bomb, arrow).gameObject);
            }
            return Set(tile, "spriteRenderer", SpriteIn(tile, "Sprite"), "directionalBomb", bomb, "clearDuration", 0.1f);
        }
    }
}
