/*
 * Limits the grey-tile goal to a number of moves. Completion is checked first, and OutOfMovesEvent
 * is raised only when that check fails with no moves left.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearGreyTilesInNMovesGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_grey_tiles_in_n_moves_goal")]
    public class ClearGreyTilesInNMovesGoal : ClearGreyTilesGoal
    {
        // =====================================================================

        public override bool ShowNumMoves => true;

        // =====================================================================

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            if (base.GetIsGoalComplete(score, tilesRemain, numMoves))
            {
                return true;
            }

            // Fires on every incomplete check made at zero or fewer moves, not just once.
            if (numMoves <= 0)
            {
                OnOutOfMovesEvent();
            }

            return false;
        }

        public override string GetTextBottom(string prefix)
        {
            // The move limit fills the {0} placeholder of the bottom text.
            return string.Format(GetText(prefix, bottomTextId), goalTargets.Moves);
        }
    }
}
