/*
 * Builds the tile swap mini game in code, waits until the shuffled tiles take input, then swaps
 * each unlocked tile with the tile sitting on its origin until all are locked. After each swap it
 * checks the lock and the tiles counter, and at the end it checks the score and the completion
 * dialog.
 */
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.TileSwap;
using AlroVia.RoadTrip.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>J18: a 3x3 picture without its corners, shuffled, and swapped back tile by tile.</summary>
    public class TileSwapTests : MiniGameTest
    {
        [Fact]
        public void SwappingATileToItsPlaceLocksItAndTheLastLockCompletesThePicture()
        {
            var background = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
            GameManager.LoadGreetings(ScriptableObject.CreateInstance<GameMode>(), "State", null, background, null, null);
            GameManager.Map = "bonusMap";
            Camera.main.orthographicSize = 300f;
            var view = MiniGameView<RoadTrip.Views.TileSwap>();
            Set(view, "panelTiles", Counter<PanelMiniGame>(view, "Tiles"), "background", Child<Image>(view, "Background"),
                "shadows", Child<RectTransform>(view, "Shadows"), "grid", Child<RectTransform>(view, "Grid"),
                "highlights", Child<RectTransform>(view, "Highlights"), "swap", Child<RectTransform>(view, "Swap"),
                "revealButtonContainer", ButtonIn(view, "Reveal"));
            Add<RoadTrip.Controllers.TileSwap>("TileSwap", "tileSwapView", view, "tilePrefab", TilePrefab(), "maxRows", 3,
                "maxCols", 3, "tileSize", new Vector2(100f, 100f), "shuffleDuration", 0.2f, "swapDuration", 0.1f, "matchScore", 50,
                "skipDialogs", true);
            Play();
            var tiles = view.TileGrid.GetComponentsInChildren<Tile>();
            // Three by three without the four corners leaves five tiles.
            Assert.Equal(5, tiles.Length);
            Assert.True(EngineLoop.RunUntil(() => tiles.All(tile => tile.IsInteractable), 300));

            var swaps = 0;
            // The swaps counter caps the loop at one pass per tile, so it ends even if the lock
            // checks keep failing to end it.
            while (tiles.Any(tile => !tile.IsLocked) && swaps++ < tiles.Length)
            {
                var tile = tiles.First(t => !t.IsLocked);
                ClickOn(tile);
                // The tile whose anchored position equals the first tile's origin is its partner;
                // clicking both swaps them.
                ClickOn(tiles.Single(other => other.RectTransform.anchoredPosition == tile.Origin));
                EngineLoop.Run(20);
                Assert.True(tile.IsLocked);
                // The counter shows, as text, how many tiles remain unlocked.
                Assert.Equal(tiles.Count(t => !t.IsLocked).ToString(), Text(view, "TilesCount"));
            }

            EngineLoop.Run(90);
            // Each tile is worth matchScore 50, so five tiles must give at least 250.
            Assert.True(int.Parse(Text(view, "Score")) >= 50 * tiles.Length);
            Assert.NotNull(Shown<RoadTrip.Views.DialogMiniGameComplete>());
        }

        private Tile TilePrefab()
        {
            var tile = Prefab<Tile>("Tile");
            tile.gameObject.AddComponent<CanvasGroup>();
            // The collider matches tileSize so clicks on the tile land on it.
            tile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
            return Set(tile, "label", Child<TextMeshProUGUI>(tile, "Label"), "shadow", Child<Image>(tile, "Shadow"),
                "background", Child<Image>(tile, "Background"), "highlight", Child<Image>(tile, "Highlight"),
                "overlay", Child<Image>(tile, "Overlay"), "hint", Child<Image>(tile, "Hint"), "highlightDuration", 0.1f,
                "fadeDuration", 0.1f, "alpha", 0.5f);
        }
    }
}
