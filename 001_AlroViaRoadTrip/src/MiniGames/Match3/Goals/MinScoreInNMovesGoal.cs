/*
 * Adds a move limit to the minimum-score goal: reaching the score wins even on the final move, and
 * otherwise OutOfMovesEvent is raised once moves run out.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/MinScoreInNMovesGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/min_score_in_n_moves_goal")]
    public class MinScoreInNMovesGoal : MinScoreGoal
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

            // Raised on each incomplete check at zero or fewer moves, not only the first.
            if (numMoves <= 0)
            {
                OnOutOfMovesEvent();
            }

            return false;
        }

        public override string GetTextBottom(string prefix)
        {
            // The move limit fills the bottom text's {0} placeholder.
            return string.Format(GetText(prefix, bottomTextId), goalTargets.Moves);
        }
    }
}
