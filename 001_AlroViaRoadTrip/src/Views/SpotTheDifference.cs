using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    using UI;

    /// <summary>
    /// Spot-the-difference view; only forwards the remaining count to its panel.
    /// </summary>
    public class SpotTheDifference : MiniGameBase
    {
        [SerializeField]
        private PanelMiniGame panelMiniGame;

        /// <summary>
        /// Updates the completion remain text.
        /// </summary>
        /// <param name="numRemain">The remaining number of differences left to spot.</param>
        /// <param name="animate">If set to <c>true</c> animate.</param>
        public void ShowRemain(int numRemain, bool animate = false)
        {
            panelMiniGame.ShowCount(numRemain, animate);
        }
    }
}
