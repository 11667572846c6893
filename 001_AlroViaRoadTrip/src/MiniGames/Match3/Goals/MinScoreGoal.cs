/*
 * Completes once the score reaches goalTargets.Score, inclusive, and shows that score in the top
 * text.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/MinScoreGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/min_score_goal")]
    public class MinScoreGoal : GoalBase
    {
        // =====================================================================

        public override bool ShowMinScore => true;

        // =====================================================================

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            return score >= goalTargets.Score;
        }

        public override string GetTextTop(string prefix)
        {
            // Unlike the base version, the top text is a format string whose {0} receives the
            // score target.
            return string.Format(GetText(prefix, topTextId), goalTargets.Score);
        }
    }
}
