using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Notice with a title, a body and the label of its one button.
    /// </summary>
    public class DialogNotification : Dialog
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI body;
        [SerializeField] private TextMeshProUGUI button;

        public TextMeshProUGUI Title => title;
        public TextMeshProUGUI Body => body;
        public TextMeshProUGUI Button => button;
    }
}
