/*
 * A lock tile that fades its sprite out and then clears itself when any tile in a match list is
 * adjacent to the board tile it covers.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;


namespace AlroVia.RoadTrip.MiniGames.Match3 {
    public class FenceLockTile : LockTile {
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private float fadeOutDuration;

        public override void CheckForAdjacentMatchUnlock(System.Collections.Generic.List<BoardTile> matches) {
            if (matches.Any((boardTile) => BoardTile.GetIsAdjacent(boardTile))) {
                BoardTile.Unlock();
            }
        }

        public override void Unlock() {
            // OnClear runs only once the fade has finished, so the lock stays attached to its
            // board tile for the whole fade.
            spriteRenderer.DOFade(0, fadeOutDuration).OnComplete(OnClear);
        }
    }
}
