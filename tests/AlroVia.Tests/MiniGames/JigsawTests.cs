using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.MiniGames.Jigsaw;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>J30: the two pieces of the jigsaw layout loaded through GameManager, side by side when solved,
    /// and dealt, hinted, joined and completed through the controller.</summary>
    public class JigsawTests : MiniGameTest
    {
        [Fact]
        public void TheControllerDealsThePiecesAndJoiningThemCompletesTheGame()
        {
            var pieces = Deal(Vector3.zero, out var view, out var table);
            Assert.Equal(new[] { "Content", "Content" }, pieces.Select(p => p.transform.parent.name)); // dealt to the tray

            // A hint marks a piece not yet joined, and its ghost on the table at its solved place.
            Click(view.HintButton);
            Assert.True(Named<JigsawHint>(pieces[0], "Hint").gameObject.activeSelf);
            Assert.Equal(pieces[0].LockedPosition, table.GetComponentInChildren<JigsawHint>().RectTransform.anchoredPosition);

            // a 80 right and 30 up of its solved spot, b overlapping it 3 left and 2 up of its own.
            Drop(pieces[0], new Vector3(30f, 30f));
            Assert.Null(table.GetComponentInChildren<JigsawHint>()); // the next move clears it
            Drop(pieces[1], new Vector3(127f, 32f));
            Assert.InRange(Vector2.Distance(new Vector2(130f, 30f), pieces[1].RectTransform.anchoredPosition), 0f, 1e-3f);
            Assert.Equal((table, 2), (pieces[0].transform.parent, pieces[0].Group.Count));
            EngineLoop.Run(60);

            Assert.Equal(new Vector2(50f, 0f), pieces[1].RectTransform.anchoredPosition);
            Assert.Equal("100", Text(Shown<RoadTrip.Views.DialogMiniGameComplete>(), "Now"));
            Close<RoadTrip.Views.DialogMiniGameComplete>();
            var progress = Progress.GetPlayerLevelProgress("scene1", 0);
            Assert.Equal((100, 100, 1), (progress.Score, Progress.TotalScore, progress.HintCount));
        }

        [Fact]
        public void ADraggedPieceKeepsItsShadowAtTheOffsetItWasDealtWith()
        {
            // The table away from the world's origin, as on a canvas; the shadow lies under the piece.
            var pieces = Deal(new Vector3(200f, 100f), out _, out _);
            var shadow = pieces[0].transform.Find("Shadow");
            Drop(pieces[0], new Vector3(30f, 30f));
            Assert.Equal(pieces[0].transform.position, shadow.position);
        }

        /// <summary>The layout through GameManager on the controller, the table at tablePosition, played until dealt to the tray.</summary>
        private JigsawPiece[] Deal(Vector3 tablePosition, out RoadTrip.Views.MiniGameBase view, out RectTransform table)
        {
            GameManager.LoadGreetings("scene1", "State", new SceneLevelInfo { GameMode = ScriptableObject.CreateInstance<GameMode>() }, null, null, null, null);
            GameManager.ResourcePath = "MiniGames/Jigsaw/jigsaw_00";
            Camera.main.orthographicSize = 300f;
            // The layout prefab: the picture's rect at the centre, one tray to the right.
            var layout = Prefab<JigsawLayout>("Layout");
            var scroll = Child<ScrollRect>(layout, "Tray");
            scroll.transform.position = new Vector3(400f, 0f);
            scroll.viewport = Child<RectTransform>(scroll, "View");
            scroll.viewport.sizeDelta = new Vector2(150f, 400f);
            scroll.content = Child<RectTransform>(scroll.viewport, "Content");
            var tray = Set(scroll.gameObject.AddComponent<JigsawTray>(), "scrollRect", scroll, "scale", 0.5f);
            Set(layout, "background", Child<Image>(layout, "Back"), "groupRect", Child<RectTransform>(layout, "Group"), "trays", new List<JigsawTray> { tray });
            Set(GameManager.GetLayoutForJigsaw(), "layout", layout);
            table = Add<RectTransform>("Table");
            table.position = tablePosition;
            view = MiniGameView<RoadTrip.Views.MiniGameBase>();
            Add<RoadTrip.Controllers.Jigsaw>("Jigsaw", "jigsawView", view, "piecePrefab", PiecePrefab(),
                "board", Add<RectTransform>("Board"), "table", table, "dragLayer", Add<RectTransform>("Drag"), "lockDuration", 0.2f, "matchScore", 100);
            Play();
            Settle();
            return Level.GetComponentsInChildren<JigsawPiece>().OrderBy(p => p.name).ToArray();
        }

        /// <summary>Press, a frame on the piece, a frame at to, release: the EventSystem's calls.</summary>
        private static void Drop(JigsawPiece piece, Vector3 to)
        {
            InputSimulation.MousePosition = ScreenPoint(piece);
            piece.OnPointerDown(new PointerEventData());
            EngineLoop.Step();
            InputSimulation.MousePosition = Camera.main.WorldToScreenPoint(to);
            EngineLoop.Step();
            piece.OnPointerUp(new PointerEventData());
        }

        [Fact]
        public void PiecesFindTheirNeighbourAndAGroupSnapsAJoiningPieceToItsSolvedOffset()
        {
            GameManager.ResourcePath = "MiniGames/Jigsaw/jigsaw_00";
            var infos = GameManager.GetLayoutForJigsaw().JigsawPieceInfos;
            var table = Add<RectTransform>("Table");
            var prefab = PiecePrefab();
            var a = Object.Instantiate(prefab, table, false);
            var b = Object.Instantiate(prefab, table, false);
            a.Init(infos[0], new Vector2(0f, 10f), null, 0);
            b.Init(infos[1], new Vector2(0f, 10f), null, 1);
            Assert.Equal(("jigsaw01", new Vector2(-50f, 10f)), (a.name, a.LockedPosition));

            a.GetAdjacent(new[] { a, b });
            Assert.True(a.GetCanBeGrouped(b));

            // b lies moved by (80, 30); a is dropped overlapping it and snaps to the same offset.
            b.Move(new Vector3(130f, 40f));
            a.Move(new Vector3(60f, 35f));
            var group = new JigsawGroup();
            group.Add(b, false);
            group.Add(a);
            Assert.Equal(new Vector2(30f, 40f), a.RectTransform.anchoredPosition);
            Assert.Equal((2, group, group), (group.Count, a.Group, b.Group));
            Assert.Equal(new Vector3(200f, 100f, 0f), group.Bounds.size);

            a.Move(new Vector3(-300f, 300f));
            Assert.True(a.GetIsNotAdjacent(b));
        }

        private JigsawPiece PiecePrefab()
        {
            var piece = Prefab<JigsawPiece>("Piece");
            piece.gameObject.AddComponent<CanvasGroup>();
            var mask = Child<Image>(piece, "Mask");
            // The size the mask sprite gives it.
            mask.rectTransform.sizeDelta = new Vector2(100f, 100f);
            var hint = Child<JigsawHint>(piece, "Hint");
            return Set(piece, "background", Child<Image>(mask, "Background"), "mask", mask, "overlay", Child<Image>(piece, "Overlay"),
                "shadow", Child<Image>(piece, "Shadow"), "hint", Set(hint, "hint", Child<Image>(hint, "Image")), "attachDistance", 10f);
        }
    }
}
