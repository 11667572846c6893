/*
 * Mini-game view that exposes the restart button and passes the move count to its moves panel.
 */
using AlroVia.RoadTrip.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AlroVia.GameKit.Misc;
using AlroVia.RoadTrip.UI;

namespace AlroVia.RoadTrip.Views
{
    public class BlockSlide : MiniGameBase
    {
        [SerializeField] private PanelMiniGame panelMoves;
	    [SerializeField] private UIButtonContainer restartButtonContainer;

	    /// <summary>
	    /// Reads through the container each time, so the container must be assigned in the
	    /// inspector.
	    /// </summary>
	    public UIButton RestartButton => restartButtonContainer.Button;

        public void ShowMoves(int numMoves)
        {
            panelMoves.ShowCount(numMoves, false);
        }

        public void ShowExitOpen(bool isOpen)
        {
            
        }
    }
}
