using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    using UI;

    /// <summary>
    /// Tile-slide view showing tiles in place out of the total.
    /// </summary>
    public class TileSlide : MiniGameBase
    {
        [SerializeField]
        private PanelMiniGame panelMoves;

        [SerializeField]
        private UIButtonContainer restartButtonContainer;

        public UIButton RestartButton => restartButtonContainer.Button;

        /// <summary>
        /// Shows the number of tiles in position. Displays the number of tiles in position out of the total tiles.
        /// </summary>
        /// <param name="count">Number in position.</param>
        /// <param name="total">Total.</param>
        public void ShowInPosition(int count, int total)
        {
            panelMoves.ShowCount(count, total);
        }
    }
}
