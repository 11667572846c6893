/*
 * A serializable row and column pair for a layout cell. The protected internal setters let object
 * initializers in this assembly, such as those in Match3Layout, fill in positions.
 */
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.Match3.Goals;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    [System.Serializable]
    public class LayoutInfo
    {
        [SerializeField] protected int col;
        [SerializeField] protected int row;

        public int Col { get => col; protected internal set => col = value; }
        public int Row { get => row; protected internal set => row = value; }
    }
}
