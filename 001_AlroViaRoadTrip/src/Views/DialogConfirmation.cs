/*
 * Confirmation dialog that exposes its title, body and yes/no buttons so callers can set the text
 * and respond to clicks.
 */
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class DialogConfirmation : Dialog
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI body;
        [SerializeField] private UIButton noButton;
        [SerializeField] private UIButton yesButton;
        
	    public TextMeshProUGUI Title => title;
	    public TextMeshProUGUI Body => body;
	    public UIButton NoButton => noButton;
	    public UIButton YesButton => yesButton;
    }
}
