using System.Collections.Generic;
using AlroVia.RoadTrip.MiniGames.Match3;
using AlroVia.RoadTrip.MiniGames.Match3.Goals;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Shows a match-3 board's goal before play: the goal texts and the tile targets.
    /// </summary>
    public class DialogMatchThreeGoal : Dialog
    {
        [SerializeField]
        private TextMeshProUGUI textTop;
        [SerializeField]
        private TextMeshProUGUI textBottom;
        /// <summary>
        /// Goes into the goal's text keys, "MATCH3_" + prefix + "_" + text id.
        /// </summary>
        [SerializeField]
        private string textPrefix;
        [SerializeField]
        private List<PanelMatch3> targetPanels;

        /// <summary>
        /// The bottom text is empty for goals that have none.
        /// </summary>
        public void Setup(GoalBase goalBase, List<TileTypeInfo> selectedTileTypes)
        {
            textTop.text = goalBase.GetTextTop(textPrefix);
            textBottom.text = goalBase.GetTextBottom(textPrefix);
            goalBase.FillTargets(selectedTileTypes, targetPanels);
        }
    }
}
