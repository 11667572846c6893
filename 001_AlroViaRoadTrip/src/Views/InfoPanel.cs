/*
 * Exposes the close, previous and next buttons of an info panel for callers to wire up, and writes
 * a title and body into its two text fields; it keeps no paging state itself.
 */
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class InfoPanel : UIBehaviour
    {
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button prevButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField] 
        private TextMeshProUGUI title;
        [SerializeField] 
        private TextMeshProUGUI body;

        public Button CloseButton => closeButton;
        public Button PrevButton => prevButton;
        public Button NextButton => nextButton;
        
        public void SetText(string titleText, string bodyText)
        {
            title.text = titleText;
            body.text = bodyText;
        }
    }
}
