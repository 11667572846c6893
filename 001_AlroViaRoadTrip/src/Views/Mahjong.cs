using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Mahjong view showing the tiles left and the matches available.
    /// </summary>
    public class Mahjong : MiniGameBase
    {
        [SerializeField]
        private PanelMiniGame panelTiles;

        [SerializeField]
        private PanelMiniGame panelMatches;

        /// <summary>
        /// Shows how many tiles are left on the board.
        /// </summary>
        public void ShowTilesRemain(int numTiles, bool animate = false)
        {
            panelTiles.ShowCount(numTiles, animate);
        }

        /// <summary>
        /// Shows how many matching pairs can be taken now.
        /// </summary>
        public void ShowMatches(int numMatches, bool animate = false)
        {
            panelMatches.ShowCount(numMatches, animate);
        }
    }
}
