/*
 * Drives one row in a list of language toggles. Setup stores the language code, names the
 * GameObject after it, and shows the localized name and flag. It then listens to the row's Toggle
 * so the label turns white while selected and returns to the color captured in Awake otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    using UI;

    public class SettingsLanguage : MonoBehaviour
    {
        private Color normalColor;

        [SerializeField]
        private TextMeshProUGUI label;

        [SerializeField]
        private Image flag;

        [SerializeField]
        private Image flagSelected;

        private Toggle toggle;

        public string LanguageCode { get; private set; }

        public bool IsSelected
        {
            get => Toggle.isOn;
            set => Toggle.isOn = value;
        }

        /// <summary>
        /// Fetches the sibling Toggle on first access and caches it, so IsSelected works from Awake
        /// onward.
        /// </summary>
        public Toggle Toggle
        {
            get
            {
                if (!toggle)
                {
                    return (toggle = GetComponent<Toggle>());
                }
                return toggle;
            }
        }

        public void Awake()
        {
            normalColor = label.color;
            // Runs before Setup has added the listener, so the label color is not changed here.
            IsSelected  = false;
        }

        /// <summary>
        /// Sets up the SettingsLanguage component.
        /// </summary>
        /// <param name="languageCode">The language code.</param>
        /// <param name="localizedName">The localized name. Will be displayed next to the flag.</param>
        /// <param name="sprite">The flag sprite.</param>
        public void Setup(string languageCode, string localizedName, Sprite sprite)
        {
            name           = languageCode;
            LanguageCode   = languageCode;
            label.text     = localizedName;
            flag.sprite    = sprite;
            flagSelected.sprite = sprite;

            // Each Setup call adds another listener, so calling it twice on one row runs
            // OnSelected twice per change.
            Toggle.onValueChanged.AddListener(OnSelected);
        }

        private void OnSelected(bool isOn)
        {
            label.color = isOn ? Color.white : normalColor;
        }
    }
}
