/*
 * Exposes the five menu buttons read-only so the controller can attach their handlers, and lets it
 * switch the map button's interactivity.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// In-level menu; the controller wires the buttons.
    /// </summary>
    public class DialogMenu : Dialog
    {
        [SerializeField] private UIButton mainMenuButton;
        [SerializeField] private UIButton mapButton;
        [SerializeField] private UIButton settingsButton;
        [SerializeField] private UIButton helpButton;
        [SerializeField] private UIButton resumeButton;

        public UIButton MainMenuButton => mainMenuButton;
        public UIButton MapButton => mapButton;
        public UIButton SettingsButton => settingsButton;
        public UIButton HelpButton => helpButton;
        public UIButton ResumeButton => resumeButton;

        /// <summary>
        /// Turning interactable off leaves the map button visible but unclickable, rather than
        /// hiding it.
        /// </summary>
        public void SetEnableMapButton(bool isEnabled)
        {
            mapButton.interactable = isEnabled;
        }
    }
}
