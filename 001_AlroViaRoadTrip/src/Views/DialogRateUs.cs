using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Rate-us prompt; the controller wires the three buttons.
    /// </summary>
    public class DialogRateUs : Dialog
    {
        [SerializeField] private UIButton laterButton;
        [SerializeField] private UIButton noButton;
        [SerializeField] private UIButton yesButton;

        public UIButton LaterButton => laterButton;
        public UIButton NoButton => noButton;
        public UIButton YesButton => yesButton;
    }
}
