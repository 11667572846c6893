using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlroVia.GameKit.Collections;
using AlroVia.RoadTrip.MiniGames.Jigsaw;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    /// <summary>
    /// Jigsaw: the pieces are cut from the mini-game background and dealt into the layout's trays.
    /// Pieces dropped on the table snap to adjacent pieces into groups; the game is won when one
    /// group holds every piece.
    /// </summary>
    public class Jigsaw : MiniGameBase
    {
        private readonly List<JigsawPiece> pieces = new List<JigsawPiece>();
        private JigsawLayout layout;

        [SerializeField] private Views.MiniGameBase jigsawView;
        [SerializeField] private JigsawPieces jigsawPieces;
        [SerializeField] private JigsawPiece piecePrefab;
        [Tooltip("Holds the layout, behind the table.")]
        [SerializeField] private RectTransform board;
        [Tooltip("Holds the pieces lying on the table.")]
        [SerializeField] private RectTransform table;
        [Tooltip("Holds the pieces being dragged, above the trays.")]
        [SerializeField] private RectTransform dragLayer;
        [SerializeField, Range(0f, 5f)] private float lockDelay;
        [SerializeField, Range(0f, 5f)] private float lockDuration;
        [SerializeField, Range(0f, 5f)] private float fadeOutDuration;
        [SerializeField, Range(0f, 5f)] private float fadeInDuration;
        [SerializeField] private Ease easing;
        [SerializeField] private int matchScore;

        public void Start()
        {
            // A layout supplied by the game manager takes priority; the serialized one is only the
            // fallback.
            jigsawPieces = gameManager.GetLayoutForJigsaw() ?? jigsawPieces;

            var background = GetSprite();
            layout = Instantiate(jigsawPieces.Layout, board, false);
            layout.SetBackground(background);

            // Locked positions are in the table's space, offset to where the picture lies.
            Vector2 groupOffset = table.InverseTransformPoint(layout.GroupRect.position);
            var infos = jigsawPieces.JigsawPieceInfos;
            for (var i = 0; i < infos.Count; i++)
            {
                var piece = Instantiate(piecePrefab, table, false);
                piece.Init(infos[i], groupOffset, background, i);
                piece.SetCallbacks(OnGroup, OnPreMoveGroup, OnOverTray, OnDeselect, OnSelected, OnAddToTray, OnRemoveFromTray);
                pieces.Add(piece);
            }

            // Neighbours are found while every piece is at its solved position.
            foreach (var piece in pieces)
            {
                piece.GetAdjacent(pieces);
            }

            var shuffled = pieces.Shuffle(random).ToList();
            for (var i = 0; i < shuffled.Count; i++)
            {
                layout.Trays[i % layout.Trays.Count].Add(shuffled[i]);
            }

            foreach (var tray in layout.Trays)
            {
                tray.UpdateContentSize();
                tray.UpdatePositions();
            }

            jigsawView.HintButton.onClick.RemoveAllListeners();
            jigsawView.HintButton.onClick.AddListener(OnHintButtonClicked);
            jigsawView.HintButton.interactable = GetCanUseHint(true);
            jigsawView.ShowScore(0);

            Setup(jigsawView, OnFadeInComplete, OnPause);
        }

        protected override void OnFadeInComplete()
        {
            jigsawView.IsInteractable = true;
            OnPause(true);
        }

        private void OnPause(bool isInteractable)
        {
            foreach (var piece in pieces)
            {
                piece.IsInteractable = isInteractable;
            }
        }

        /// <summary>
        /// Shows the first piece not yet joined to another, on the piece and at its solved place on
        /// the table; the hint clears on the next move.
        /// </summary>
        private void OnHintButtonClicked()
        {
            sfxPlayer.Play("click");
            pieces.ForEach(piece => piece.ClearHint());
            var hint = pieces.FirstOrDefault(piece => piece.Group == null);
            if (hint == null)
            {
                return;
            }

            hintCount++;
            jigsawView.ShowHint(hintTimer, () => ShowOutOfHints(pieces.Any(piece => piece.Group == null)));
            hint.ShowHint(table, hint.LockedPosition);
        }

        private void OnSelected(JigsawPiece piece, bool isOnTable)
        {
            pieces.ForEach(other => other.ClearHint());

            if (piece.Group != null)
            {
                piece.Group.OnSelected(dragLayer);
                return;
            }

            piece.ReparentShadow(dragLayer);
            piece.ShowShadow(true);
            piece.transform.SetParent(dragLayer);
        }

        private void OnDeselect(JigsawPiece piece)
        {
            if (piece.Group == null)
            {
                piece.ReparentShadow(table);
                piece.ShowShadow(false);
                piece.transform.SetParent(table);
                return;
            }

            piece.Group.OnDeselected(table, table);

            if (!IsCompleted && piece.Group.Count == pieces.Count)
            {
                OnComplete(piece.Group);
            }
        }

        private void OnRemoveFromTray(JigsawPiece piece)
        {
            piece.Tray.Remove(piece);
        }

        /// <summary>
        /// Each dragged frame every tray hears whether the piece is over it, so it can open or
        /// close a gap.
        /// </summary>
        private void OnOverTray(JigsawPiece piece)
        {
            foreach (var tray in layout.Trays)
            {
                tray.VirtualInsert(piece, tray.Bounds.Intersects(piece.Bounds));
            }
        }

        private void OnAddToTray(JigsawPiece piece)
        {
            piece.ShowShadow(false);
            layout.Trays.First(tray => tray.Bounds.Intersects(piece.Bounds)).Insert(piece);
        }

        /// <summary>
        /// Groups stay on the table; they may not be moved over a tray.
        /// </summary>
        private bool OnPreMoveGroup(Bounds bounds)
        {
            return !layout.Trays.Any(tray => tray.Bounds.Intersects(bounds));
        }

        /// <summary>
        /// Joins the piece to the other piece's group, which is started when the other piece lies
        /// alone; a piece already in a group brings its whole group. Pieces still in a tray are
        /// not joined.
        /// </summary>
        private bool OnGroup(JigsawPiece piece, JigsawPiece other)
        {
            if (other.transform.parent != table)
            {
                return false;
            }

            var group = other.Group;
            if (group == null)
            {
                group = new JigsawGroup();
                group.Add(other, false);
            }

            if (piece.Group == group)
            {
                return true;
            }

            if (piece.Group == null)
            {
                group.Add(piece);
            }
            else
            {
                group.Merge(other, piece);
            }

            PlaySfx("item_found");
            scoreFloatManager.ShowScore(matchScore, piece.transform.position);
            score += matchScore;
            jigsawView.ShowScore(score);
            return true;
        }

        private void OnComplete(JigsawGroup group)
        {
            IsCompleted = true;
            OnPause(false);
            group.MoveToLockPosition(lockDelay, lockDuration, fadeOutDuration, easing, () =>
            {
                layout.FadeInBackground(fadeInDuration);
                ShowMiniGameCompleteDialog();
            });
        }
    }
}
