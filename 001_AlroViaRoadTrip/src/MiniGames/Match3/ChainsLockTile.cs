using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    /// <summary>
    /// Chains over a board tile. Nearby matches leave it alone; it unlocks only when its own tile
    /// is part of a match.
    /// </summary>
    public class ChainsLockTile : LockTile
    {
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private float fadeOutDuration;

        public override void Unlock()
        {
            // OnClear runs only after the fade ends, as for the fence lock.
            spriteRenderer.DOFade(0, fadeOutDuration).OnComplete(OnClear);
        }
    }
}
