/*
 * Combines the grey-tile goal with a minimum score; both must hold, and the bottom text carries
 * the score target.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearGreyTilesAndMinScoreGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_grey_tiles_and_min_score_goal")]
    public class ClearGreyTilesAndMinScoreGoal : ClearGreyTilesGoal
    {
        // =====================================================================

        public override bool ShowMinScore => true;

        // =====================================================================

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            // A score of 900 against a target of 1000 returns false without running the grey-tile
            // check or its log line.
            return score >= goalTargets.Score && base.GetIsGoalComplete(score, tilesRemain, numMoves);
        }

        public override string GetTextBottom(string prefix)
        {
            return string.Format(GetText(prefix, bottomTextId), goalTargets.Score);
        }
    }
}
