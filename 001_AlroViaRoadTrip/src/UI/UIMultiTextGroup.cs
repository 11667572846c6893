using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.UI
{
    /// <summary>
    /// Several text layers, such as a label and its shadow, that always show the same text.
    /// </summary>
    public class UIMultiTextGroup : MonoBehaviour
    {
        [SerializeField]
        private List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();

        public void SetText(string text)
        {
            foreach (var label in texts)
            {
                label.text = text;
            }
        }
    }
}
