/*
 * Base for overlays that lock a board tile. Subclasses decide when to Unlock, and OnClear detaches
 * the lock from its BoardTile and destroys it. By default, matches are ignored.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public abstract class LockTile : MonoBehaviour
    {
        public BoardTile BoardTile { get; set; }
        public abstract void Unlock();

        public virtual void CheckForAdjacentMatchUnlock(System.Collections.Generic.List<BoardTile> matches)
        {
        }

        public virtual void OnClear()
        {
            BoardTile.LockTile = null;
            Destroy(gameObject);
        }
    }
}
