/*
 * Adds a minimum score to the grey-and-other-tiles goal: completion needs both the score and every
 * base condition, and the bottom text shows the required score.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearGreyAndOtherTilesWithMinScoreGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_grey_and_other_tiles_with_min_score_goal")]
    public class ClearGreyAndOtherTilesWithMinScoreGoal : ClearGreyAndOtherTilesGoal
    {
        // =====================================================================

        public override bool ShowMinScore => true;

        // =====================================================================

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            // The score is tested first, so the base checks run only once it is met.
            return score >= goalTargets.Score && base.GetIsGoalComplete(score, tilesRemain, numMoves);
        }

        public override string GetTextBottom(string prefix)
        {
            // goalTargets.Score fills the {0} placeholder of the localized bottom text.
            return string.Format(GetText(prefix, bottomTextId), goalTargets.Score);
        }
    }
}
