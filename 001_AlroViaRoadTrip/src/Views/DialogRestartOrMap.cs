using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Restart-or-map dialog; callers fill the title and body and the controller wires the buttons.
    /// </summary>
    public class DialogRestartOrMap : Dialog
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI body;
        [SerializeField] private UIButton restartButton;
        [SerializeField] private UIButton mapButton;

        public TextMeshProUGUI Title => title;
        public TextMeshProUGUI Body => body;
        public UIButton RestartButton => restartButton;
        public UIButton MapButton => mapButton;
    }
}
