/*
 * Tracks per-type clear targets. Each TileTargetInfo names a type by index into the selected tile
 * types, plus how many to clear; ClearedCount holds the running progress. FillTargets shows one
 * panel per target in list order and resets progress, OnTileCleared advances the matching target,
 * and UpdateTargets refreshes the panel counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Goals/ClearTilesGoal", fileName = "Assets/Resources/MiniGames/Match3/Goals/clear_tiles_goal")]
    public class ClearTilesGoal : GoalBase
    {
        // =====================================================================

        public override bool GetIsGoalComplete(int score, int tilesRemain, int numMoves)
        {
            // An empty target list counts as complete, because TrueForAll holds on no elements.
            return tileTargets.TrueForAll(info => { return (info.Count - info.ClearedCount) == 0; });
        }

        public override void OnTileCleared(List<TileTypeInfo> selectedTileTypes, BoardTile tile)
        {
            // Matches the tile object's name to the selected type's Name, so the two must be equal
            // exactly. A tile of an untracked type changes nothing, and two targets resolving to
            // one name make SingleOrDefault throw.
            var info = tileTargets.SingleOrDefault(target => selectedTileTypes[target.TileTypeIndex].Name == tile.name);

            if (info != null)
            {
                if (info.ClearedCount < info.Count)
                {
                    ++info.ClearedCount;
                }
            }
        }

        public override void FillTargets(List<TileTypeInfo> selectedTileTypes, List<PanelMatch3> targetPanels)
        {
            base.FillTargets(selectedTileTypes, targetPanels);

            for (int i = 0; i < tileTargets.Count; ++i)
            {
                TileTargetInfo targetInfo = tileTargets[i];
                // Panel i shows target i, so targetPanels needs at least as many entries as
                // tileTargets.
                PanelMatch3     panel      = targetPanels[i];

                if (panel != null)
                {
                    panel.gameObject.SetActive(true);
                    panel.ShowCount(targetInfo.Count, false);
                    panel.Target.sprite = selectedTileTypes[targetInfo.TileTypeIndex].BaseSprite;
                }

                targetInfo.ClearedCount = 0;
            }
        }

        public override void UpdateTargets(List<PanelMatch3> targetPanels)
        {
            for (int i = 0; i < tileTargets.Count; ++i)
            {
                TileTargetInfo targetInfo = tileTargets[i];
                PanelMatch3     panel      = targetPanels[i];

                if (panel != null)
                {
                    panel.UpdateCount(Mathf.Max(0, targetInfo.Count - targetInfo.ClearedCount));
                }
            }
        }
    }
}
