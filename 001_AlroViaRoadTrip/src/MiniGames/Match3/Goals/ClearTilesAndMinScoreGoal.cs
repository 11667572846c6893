/*
 * Combines the per-type clear-tiles goal with a minimum score; both must hold, and the bottom text
 * shows the score target.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearTilesAndMinScoreGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_tiles_and_min_score_goal")]
    public class ClearTilesAndMinScoreGoal : ClearTilesGoal
    {
        // =====================================================================

        public override bool ShowMinScore => true;

        // =====================================================================

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            // Short-circuits on a low score, so the tile targets are not examined until the score
            // is met.
            return score >= goalTargets.Score && base.GetIsGoalComplete(score, tilesRemain, numMoves);
        }

        public override string GetTextBottom(string prefix)
        {
            return string.Format(GetText(prefix, bottomTextId), goalTargets.Score);
        }
    }
}
