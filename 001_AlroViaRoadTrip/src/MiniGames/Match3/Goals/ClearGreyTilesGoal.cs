/*
 * Tracks a goal of clearing grey (filled) tiles: either a set number of them or, when
 * goalTargets.Count is -1, all of them. The board's filled count arrives through UpdateFilled, and
 * FillTargets snapshots it as startingCount, so UpdateFilled must run first for the counts to be
 * right. Progress is shown on the last target panel.
 */
using System.Collections.Generic;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearGreyTilesGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_grey_tiles_goal")]
    public class ClearGreyTilesGoal : GoalBase
    {
        // =====================================================================

        public override void UpdateFilled(int numFilled)
        {
            filledCount = numFilled;
        }

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            Debug.LogFormat("isAllCleared {0} tilesRemain {1} startingCount {2} count {3} cleared {4}", goalTargets.IsAllFilledCleared, tilesRemain, startingCount, goalTargets.Count, startingCount - tilesRemain);

            if (!goalTargets.IsAllFilledCleared)
            {
                // Cleared so far is startingCount minus tilesRemain: with a start of 20 and a
                // target of 5, 15 remaining gives 5 and completes.
                return (startingCount - tilesRemain) >= goalTargets.Count;
            }
            
            return tilesRemain == 0;
        }

        public override void FillTargets(List<TileTypeInfo> selectedTileTypes, List<PanelMatch3> targetPanels)
        {
            base.FillTargets(selectedTileTypes, targetPanels);

            var panel = targetPanels[targetPanels.Count - 1];

            if (panel != null)
            {
                int count = goalTargets.IsAllFilledCleared ? filledCount : goalTargets.Count;

                panel.gameObject.SetActive(true);
                panel.ShowCount(count, false);
            }

            startingCount = filledCount;
        }

        public override void UpdateTargets(List<PanelMatch3> targetPanels)
        {
            var panel = targetPanels[targetPanels.Count - 1];

            if (panel != null)
            {
                // Remaining is derived from filledCount, not from a tilesRemain argument; with
                // target 5, start 20 and 17 filled, the panel shows 2.
                panel.UpdateCount(goalTargets.IsAllFilledCleared ? filledCount : Mathf.Max(0, goalTargets.Count - (startingCount - filledCount)));
            }
        }

        // =====================================================================

        private int startingCount;
        private int filledCount;
    }
}
