/*
 * Saved per discard so undo can return the card: its source pile flag, order, parent, sibling
 * index and score, with Transform packing x, y and the z rotation.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
    public struct UndoRecord
    {
        public bool IsFromTableau { get; set; }
        
        public int Order { get; set; }
        
        public Vector3 Transform { get; set; }
        
        public Transform Parent { get; set; }

        public int Score { get; set; }
        
        public int SiblingIndex { get; set; }
    }
}
