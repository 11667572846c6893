/*
 * An achievements dialog exposing its scroll content and its horizontal scroll snap for callers to
 * fill and page through. It also shows how many achievements are done out of the total.
 */
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class DialogAchievements : Dialog
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private UIButtonContainer nextButtonContainer;
        [SerializeField]
        private UIButtonContainer prevButtonContainer;
        [SerializeField]
        private TextMeshProUGUI label;
        [SerializeField]
        private HorizontalScrollSnap horizontalScrollSnap;

        public RectTransform Content => scrollRect.content;

        public HorizontalScrollSnap ScrollSnap => horizontalScrollSnap;

        /// <summary>
        /// Uses the localized ACHIEVEMENTS_COUNT text when the label has a parameter manager, and a
        /// plain count otherwise.
        /// </summary>
        public void SetCount(int count, int total)
        {
            var paramsManager = label.GetComponent<I2.Loc.LocalizationParamsManager>();
            if (paramsManager != null)
            {
                paramsManager.SetParameterValue("COUNT", count.ToString());
                paramsManager.SetParameterValue("TOTAL", total.ToString());
                // Translates ACHIEVEMENTS_COUNT with the label's object passed in, so the COUNT
                // and TOTAL values set just above can fill the text.
                label.text = I2.Loc.LocalizationManager.GetTranslation("ACHIEVEMENTS_COUNT", true, 0, true, true, label.gameObject);
            }
            else
            {
                // Fallback that shows whole numbers, for example "3 / 12".
                label.text = $"{count:0} / {total:0}";
            }
        }
    }
}
