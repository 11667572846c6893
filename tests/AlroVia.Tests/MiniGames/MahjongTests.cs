/*
 * Drives a mahjong solitaire level end to end. The layout asset is loaded through GameManager on
 * the bonus map, and the controller is built beside its view, board, tile sets, grid and tile
 * prefab; Play and Settle then deal the tiles. The one test matches the two free end tiles of a
 * row of four and gives the inner two different faces so that no pair is left. It then checks the
 * reshuffle notification, the redealt pair, and the completion with its bonus score.
 */
using System;
using System.Linq;
using AlroVia.RoadTrip.MiniGames.Mahjong;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Xunit;
using Grid = AlroVia.RoadTrip.MiniGames.Mahjong.Grid;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>J14: mahjong solitaire dealt from a layout through GameManager and played by clicks.</summary>
    public class MahjongTests : MiniGameTest
    {
        [Fact]
        public void ALayoutIsDealtInFreePairsMatchedAndReshuffledWhenNoPairIsLeft()
        {
            GameManager.Map = "bonusMap";
            GameManager.ResourcePath = "MiniGames/Mahjong/layout_00";
            var view = MiniGameView<RoadTrip.Views.Mahjong>();
            Set(view, "panelTiles", Counter<PanelMiniGame>(view, "Tiles"), "panelMatches", Counter<PanelMiniGame>(view, "Matches"));
            var board = new GameObject("Board").transform;
            board.SetParent(Level.transform, false);
            Add<RoadTrip.Controllers.Mahjong>("Mahjong", "mahjongView", view, "board", board, "tileSets", TileSets(),
                "grid", Grid(), "prefab", TilePrefab(), "numAttempts", 20, "shuffleIn", 0.1f, "shuffleOut", 0.1f, "skipDialogs", true);
            Play();
            Settle();

            // A row of four: the two end tiles are free, and the layout deals them as a pair.
            var tiles = board.GetComponentsInChildren<Tile>().OrderBy(tile => tile.Index).ToArray();
            Assert.Equal(new[] { true, false, false, true }, tiles.Select(tile => tile.IsFree));
            Assert.Equal(tiles[0].Value, tiles[3].Value);
            Assert.Equal("1", Text(view, "MatchesCount"));
            Assert.Equal(2, Solver.Pairs.Count);

            // The inner two get different faces, so after the first match no pair is left.
            tiles[2].Value = tiles[2].TileSet.GetValues().First(value => value != tiles[1].Value);
            ClickOn(tiles[0]);
            ClickOn(tiles[3]);
            Settle();
            // A destroyed Unity object compares equal to null through its overloaded ==, so this
            // checks that both matched tiles were removed.
            Assert.True(tiles[0] == null && tiles[3] == null);
            // 10 is the scoring that TileSets gives every tile set, so the two matches in this
            // test add up to the 20 bonus score checked at the end.
            Assert.Equal("10", Text(view, "Score"));
            Assert.Equal("2", Text(view, "TilesCount"));
            Assert.NotNull(Shown<RoadTrip.Views.DialogNotification>());
            // The reshuffle has already dealt a solvable board: the two left are a pair.
            Assert.Equal(tiles[1].Value, tiles[2].Value);

            Close<RoadTrip.Views.DialogNotification>();
            // Steps frames so the reshuffle's shuffleOut and shuffleIn, 0.1 seconds each, can
            // finish before the inner tiles are clicked.
            EngineLoop.Run(90);
            Assert.True(tiles[1].IsFree && tiles[2].IsFree);
            ClickOn(tiles[1]);
            ClickOn(tiles[2]);
            EngineLoop.Run(90);
            Assert.NotNull(Shown<RoadTrip.Views.DialogMiniGameComplete>());
            Assert.Equal(20, Progress.TotalBonusScore);
        }

        private static TileSets TileSets()
        {
            var tileSets = ScriptableObject.CreateInstance<TileSets>();
            // One tile set for each TileSetType value, so any set the layout asks for exists, and
            // each has a scoring of 10.
            foreach (TileSetType type in Enum.GetValues(typeof(TileSetType)))
            {
                tileSets.SetTileSet(type, Set(TileSet.CreateTileSet(type), "scoring", 10));
            }
            return tileSets;
        }

        /// <summary>
        /// Room for up to 8 columns, 4 rows and 2 layers, which holds the single row of four that
        /// the layout deals.
        /// </summary>
        private static Grid Grid() => Set(ScriptableObject.CreateInstance<Grid>(), "tileSortingOffset", 2, "maxCols", 8, "maxRows", 4,
            "maxLayers", 2, "pixelsPerUnit", 100f, "tileSize", new Vector2(120f, 160f), "scale", 1f);

        private Tile TilePrefab()
        {
            var tile = Prefab<Tile>("Tile");
            // 1.2 by 1.6 units is the grid's tile size of 120 by 160 pixels divided by its 100
            // pixels per unit, so a click anywhere on a tile's face hits its collider.
            tile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.6f);
            return Set(tile, "faceSpriteRenderer", SpriteIn(tile, "Face"), "shadowSpriteRenderer", SpriteIn(tile, "Shadow"),
                "highlightSpriteRenderer", SpriteIn(tile, "Highlight"), "hintSpriteRenderer", SpriteIn(tile, "Hint"), "matchedDuration", 0.1f);
        }
    }
}
