/*
 * Adds a grey (filled) tile requirement, shown on the last target panel, to the per-type
 * clear-tiles goal. Each override runs the tile-target logic first. This class then counts clears
 * toward goalTargets.Count or, when Count is -1, tracks the filled-tile count reported through
 * UpdateFilled. FillTargets resets the clear count to zero.
 */
using System.Collections.Generic;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearGreyAndOtherTilesGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_grey_and_other_tiles_goal")]
    public class ClearGreyAndOtherTilesGoal : ClearTilesGoal
    {
        // =====================================================================

        public override void UpdateFilled(int numFilled)
        {
            filledCount = numFilled;
        }

        /// <summary>
        /// Every tile target must be cleared first; after that, either Count clears are needed or,
        /// in all-filled mode, no filled tiles may remain.
        /// </summary>
        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            if (!base.GetIsGoalComplete(score, tilesRemain, numMoves))
            {
                return false;
            }

            if (!goalTargets.IsAllFilledCleared)
            {
                return (goalTargets.Count - clearedCount) == 0;
            }

            return tilesRemain == 0;
        }

        public override void OnTileCleared(List<TileTypeInfo> selectedTileTypes, BoardTile tile)
        {
            base.OnTileCleared(selectedTileTypes, tile);

            if (!goalTargets.IsAllFilledCleared)
            {
                if (clearedCount < goalTargets.Count)
                {
                    // Counts every call, whatever tile type was cleared, and stops at Count; with
                    // Count 3, a fourth clear leaves it at 3.
                    ++clearedCount;
                }
            }
        }

        public override void FillTargets(List<TileTypeInfo> selectedTileTypes, List<PanelMatch3> targetPanels)
        {
            base.FillTargets(selectedTileTypes, targetPanels);

            // Tile targets fill the panels from the front, so this counter takes the last one.
            var panel = targetPanels[targetPanels.Count - 1];

            if (panel != null)
            {
                int count = goalTargets.IsAllFilledCleared ? filledCount : goalTargets.Count;

                panel.gameObject.SetActive(true);
                panel.ShowCount(count, false);
            }

            clearedCount = 0;
        }

        public override void UpdateTargets(List<PanelMatch3> targetPanels)
        {
            base.UpdateTargets(targetPanels);

            var panel = targetPanels[targetPanels.Count - 1];

            if (panel != null)
            {
                // Shows filled tiles left in all-filled mode, otherwise the clears still needed,
                // floored at 0.
                panel.UpdateCount(goalTargets.IsAllFilledCleared ? filledCount : Mathf.Max(0, goalTargets.Count - clearedCount));
            }
        }

        // =====================================================================

        private int clearedCount;
        private int filledCount;
    }
}
