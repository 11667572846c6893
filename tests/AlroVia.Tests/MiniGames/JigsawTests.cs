using AlroVia.RoadTrip.MiniGames.Jigsaw;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.MiniGames
{
    /// <summary>J30: the two pieces of the jigsaw layout loaded through GameManager, side by side when solved.</summary>
    public class JigsawTests : MiniGameTest
    {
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
            var mask = Child<Image>(piece, "Mask");
            // The size the mask sprite gives it.
            mask.rectTransform.sizeDelta = new Vector2(100f, 100f);
            var hint = Child<JigsawHint>(piece, "Hint");
            return Set(piece, "background", Child<Image>(mask, "Background"), "mask", mask, "overlay", Child<Image>(piece, "Overlay"),
                "shadow", Child<Image>(piece, "Shadow"), "hint", Set(hint, "hint", Child<Image>(hint, "Image")), "attachDistance", 10f);
        }
    }
}
