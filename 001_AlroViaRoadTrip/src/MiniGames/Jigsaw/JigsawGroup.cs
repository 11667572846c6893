/*
 * Keeps a set of jigsaw pieces that move as one unit, plus a bounding box that encloses every
 * member's bounds. Pieces join through Add, which can snap a new piece into line with an adjacent
 * member, grows the box, and registers the group's move and place callbacks on the piece. When one
 * member reports a move, OnMove shifts the others so they keep their current offsets from it; when
 * one is placed, OnPlace asks the rest to check for grouping. Merge pulls in another group's
 * pieces and realigns them. MoveToLockPosition tweens every piece home and then fades it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Ease = DG.Tweening.Ease;

namespace AlroVia.RoadTrip.MiniGames.Jigsaw
{
    public class JigsawGroup
    {
        private static readonly ILogger log = Debug.unityLogger;
        private readonly List<JigsawPiece> pieces = new List<JigsawPiece>();
        private Bounds bounds;
        public int Count => pieces.Count;

        public Bounds Bounds => bounds;
        public List<JigsawPiece> Pieces => pieces;

        /// <summary>
        /// The result keeps the group's size and shifts its centre by position. For example, centre
        /// (1,2,0) with position (3,0,0) gives centre (4,2,0).
        /// </summary>
        public Bounds GetBounds(Vector3 position)
        {
            return new Bounds(bounds.center + position, bounds.size);
        }
        
        public void OnSelected(Transform parent)
        {
            foreach (JigsawPiece piece in pieces)
            {
                piece.ReparentShadow(parent);
                piece.ShowShadow(true);
            }

            foreach (JigsawPiece piece in pieces)
            {
                piece.transform.SetParent(parent);
            }
        }

        /// <summary>
        /// SetAsFirstSibling moves each piece to index 0 in turn, so the last piece in the list
        /// ends up first among its siblings.
        /// </summary>
        public void OnDeselected(Transform parent, Transform shadowParent)
        {
            foreach (JigsawPiece piece in pieces)
            {
                piece.ReparentShadow(shadowParent);
                piece.ShowShadow(false);
            }
            
            foreach (JigsawPiece piece in pieces)
            {
                Transform pieceTransform = piece.transform;
                pieceTransform.SetParent(parent);
                pieceTransform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Every move is inserted at time 0, so all moves run together. Each AppendInterval extends
        /// the end of the timeline. With lockDuration 0.5, delay 0.2 and fadeOutDuration 0.3, the
        /// moves run from 0 to 0.5, the fades from 0.7 to 1.0, and onComplete fires at 1.2.
        /// </summary>
        public void MoveToLockPosition(float delay, float lockDuration, float fadeOutDuration, Ease easing, Action onComplete)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.SetEase(easing);
            foreach (JigsawPiece piece in pieces)
            {
                sequence.Insert(0, piece.Move(piece.LockedPosition, lockDuration));
            }

            sequence.AppendInterval(delay);

            float playbackTime = lockDuration + delay;
            foreach (JigsawPiece piece in pieces)
            {
                sequence.Insert(playbackTime, piece.Fadeout(fadeOutDuration));
            }

            sequence.AppendInterval(delay);
            sequence.OnComplete(() => { onComplete?.Invoke(); });
        }

        public void Add(JigsawPiece piece, bool snapPosition = true)
        {
            if (snapPosition)
            {
                // The first member that is adjacent to the new piece becomes the reference for
                // snapping.
                JigsawPiece adjacentPiece = pieces.FirstOrDefault(jigsawPiece => !piece.GetIsNotAdjacent(jigsawPiece));
                if (adjacentPiece != null)
                {
                    // The offset is how far the adjacent member sits from its solved spot, and the
                    // new piece gets the same offset. For example, adjacent at (110,50) with
                    // locked (100,50) gives offset (10,0), so a piece locked at (200,50) moves to
                    // (210,50).
                    var offset = adjacentPiece.RectTransform.anchoredPosition - adjacentPiece.LockedPosition;
                    piece.RectTransform.anchoredPosition = piece.LockedPosition + offset;
                }
            }

            // The bounds are refreshed after any snap, so the box uses the piece's new position.
            piece.UpdateBounds();
            // The first piece replaces the box. Encapsulating into a default Bounds would also
            // stretch it to include the origin.
            if (pieces.Count == 0)
            {
                bounds = piece.Bounds;
            }
            else
            {
                bounds.Encapsulate(piece.Bounds);
            }

            log.Log($"bounds {bounds} piece {piece.Bounds}");
            piece.Group = this;
            piece.SetState(JigsawPiece.States.InGroup);
            pieces.Add(piece);
            piece.SetGroupCallbacks(OnMove, OnPlace);
        }
        
        /// <summary>
        /// Rebuilds the box from scratch. With no pieces, pieces[0] throws.
        /// </summary>
        public void UpdateBounds()
        {
            bounds = pieces[0].Bounds;
            for (int i = 1; i < pieces.Count; i++)
            {
                bounds.Encapsulate(pieces[i].Bounds);
            }
        }

        /// <summary>
        /// Each member except the placed piece is asked to check for grouping, walking the list
        /// from the end.
        /// </summary>
        private void OnPlace(JigsawPiece placed)
        {
            for (int i = pieces.Count-1; i >= 0; i--)
            {
                JigsawPiece piece = pieces[i];
                if (piece == placed)
                {
                    continue;
                }
                
                piece.CheckCanGroup();
            }
        }
        
        /// <summary>
        /// Each other piece goes to the target plus its current offset from the source. For
        /// example, with the source at (0,0), a piece at (5,0) and a target of (2,1), that piece
        /// moves to (7,1).
        /// </summary>
        private void OnMove(JigsawPiece source, Vector3 position)
        {
            foreach (JigsawPiece piece in pieces)
            {
                if (piece == source)
                {
                    continue;
                }
                
                Vector3 pieceOffsetPosition = piece.transform.position - source.transform.position;
                piece.Move(position + pieceOffsetPosition);
            }
        }

        public void Merge(JigsawPiece adjacent, JigsawPiece movingPiece)
        {
            // The other group is captured first because Add reassigns each piece's Group to this
            // one.
            JigsawGroup group = movingPiece.Group;
            foreach (JigsawPiece piece in group.pieces)
            {
                Add(piece, false);
            }

            var offset = adjacent.RectTransform.anchoredPosition - adjacent.LockedPosition;
            // correct all group pieces to ensure they're within the correct position
            foreach (JigsawPiece piece in group.pieces)
            {
                piece.RectTransform.anchoredPosition = piece.LockedPosition + offset;
                piece.UpdateBounds();
            }

            // The bounds were taken before the pieces moved.
            UpdateBounds();
        }
    }
}
