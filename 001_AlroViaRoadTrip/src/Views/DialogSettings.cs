/*
 * Defines the settings dialogs, which share Apply and Cancel buttons through DialogSettingsBase,
 * plus a skip dialog. Most of them only expose serialized widgets as read-only properties, so
 * callers can read and wire the controls while the scene assignments stay private. The language
 * dialog builds one toggle per supported language and reports which one is selected. The video
 * dialog fills a horizontal scroll snap with one page per quality name and reads the chosen index
 * back from the current page.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Exposes one toggle per difficulty level for callers to read and wire.
    /// </summary>
    public class DialogSettingsDifficulty: DialogSettingsBase
    {
        [SerializeField] private Toggle touristToggle;
        public Toggle TouristToggle => touristToggle;
        [SerializeField] private Toggle travelerToggle;
        public Toggle TravelerToggle => travelerToggle;
        [SerializeField] private Toggle explorerToggle;
        public Toggle ExplorerToggle => explorerToggle;
        [SerializeField] private Toggle adventurerToggle;
        public Toggle AdventurerToggle => adventurerToggle;
    }

    /// <summary>
    /// Exposes volume sliders and on/off toggles for music and sound effects.
    /// </summary>
    public class DialogSettingsAudio: DialogSettingsBase
    {
        [SerializeField] private Slider musicSlider;
        public Slider MusicSlider => musicSlider;
        [SerializeField] private Slider sfxSlider;
        public Slider SfxSlider => sfxSlider;
        [SerializeField] private Toggle musicToggle;
        public Toggle MusicToggle => musicToggle;
        [SerializeField] private Toggle sfxToggle;
        public Toggle SfxToggle => sfxToggle;
    }

    /// <summary>
    /// Main settings dialog holding the buttons that open each sub-dialog, plus the pinch-zoom
    /// toggle and an info label.
    /// </summary>
    public class DialogSettings: DialogSettingsBase
    {
        [SerializeField] private UIButtonContainer audioButtonContainer;
        public UIButton LanguagesButton => languagesButtonContainer.Button;
        [SerializeField] private UIButtonContainer difficultyButtonContainer;
        public UIButton AudioButton => audioButtonContainer.Button;
        [SerializeField] private UIButtonContainer languagesButtonContainer;
        public UIButton VideoButton => videoButtonContainer.Button;
        [SerializeField] private UIButtonContainer videoButtonContainer;
        public UIButton DifficultyButton => difficultyButtonContainer.Button;
        /// <summary>
        /// Shows or hides the whole difficulty button container, not only its button.
        /// </summary>
        public void ShowDifficultySettings(bool isEnabled)
        {
            difficultyButtonContainer.SetActive(isEnabled);
        }

        /// <summary>
        /// Shows or hides the whole video button container.
        /// </summary>
        public void ShowVideoSettings(bool isEnabled)
        {
            videoButtonContainer.SetActive(isEnabled);
        }
        [SerializeField] private Toggle enablePinchZoom;
        public Toggle EnablePinchZoom => enablePinchZoom;
        [SerializeField] private TextMeshProUGUI info;
        public TextMeshProUGUI Info => info;
    }

    public class DialogSettingsLanguages: DialogSettingsBase
    {
        /// <summary>
        /// Injected configuration; its SupportedLanguages list decides which serialized
        /// LanguageInfo entries get a row.
        /// </summary>
        [Inject] private Core.Config config;

        /// <summary>
        /// Rows created by SetupLanguages, which GetSelectedLanguageCode searches afterwards.
        /// </summary>
        private readonly List<SettingsLanguage> languages                = new List<SettingsLanguage>();
        [SerializeField] private RectTransform content;
        [SerializeField] private SettingsLanguage languagePrefab;
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private List<LanguageInfo> languageInfos = new List<LanguageInfo>();

        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Creates a row under content for every LanguageInfo whose code is in the config's
        /// supported list, labels it with its translated term and sprite, and marks the row whose
        /// code equals selectedLanguageCode as selected.
        /// </summary>
        public void SetupLanguages(string selectedLanguageCode)
        {
            // ToList takes a snapshot of the filtered entries before the loop starts creating
            // objects.
            foreach (LanguageInfo languageInfo in languageInfos.Where(GetIsSupportedLanguage).ToList())
            {
                SettingsLanguage language = Instantiate(languagePrefab, Vector3.zero, Quaternion.identity);
                if (language != null)
                {
                    string languageText = I2.Loc.LocalizationManager.GetTranslation(languageInfo.Term);
                    // Passing false keeps the prefab's local layout values instead of its world
                    // position when it is placed under content.
                    language.transform.SetParent(content, false);
                    language.Setup(languageInfo.Code, languageText, languageInfo.Sprite);

                    language.IsSelected = (languageInfo.Code == selectedLanguageCode);
                    log.Log($"selected {language.IsSelected} languageInfo.Code {languageInfo.Code} selectedLanguageCode {selectedLanguageCode}");
                    languages.Add(language);
                }
            }

            // All rows join the toggle group only after every row exists and its IsSelected value
            // has been set.
            foreach (SettingsLanguage language in languages)
            {
                language.Toggle.group = toggleGroup;
            }
        }

        /// <summary>
        /// Keeps a LanguageInfo only when its Code appears in config.SupportedLanguages.
        /// </summary>
        private bool GetIsSupportedLanguage(LanguageInfo languageInfo)
        {
            return config.SupportedLanguages.Contains(languageInfo.Code);
        }

        /// <summary>
        /// Expects exactly one selected row: SingleOrDefault throws when more than one is selected,
        /// and it yields null when none is.
        /// </summary>
        public string GetSelectedLanguageCode()
        {
            return languages.SingleOrDefault(language => language.IsSelected).LanguageCode;
        }
    }

    /// <summary>
    /// Video settings with a full-screen toggle and a quality picker built on a horizontal scroll
    /// snap.
    /// </summary>
    public class DialogSettingsVideo: DialogSettingsBase
    {
        [SerializeField] private Toggle enableFullScreen;
        public Toggle EnableFullScreen => enableFullScreen;
        [SerializeField] private RectTransform qualityContent;
        [SerializeField] private HorizontalScrollSnap qualityScrollSnap;
        [SerializeField] private TextMeshProUGUI qualityTemplate;
        
        /// <summary>
        /// Creates one label per quality name plus a matching number of pagination dots, then opens
        /// the snap at index. Each page's position in the snap equals that name's position in
        /// names.
        /// </summary>
        public void SetupQualitySettings(List<string> names, int index)
        {
            foreach (string name in names)
            {
                // The template is cloned and then activated below, so the template object itself
                // is not shown as a page.
                TextMeshProUGUI quality = Instantiate(qualityTemplate, Vector3.zero, Quaternion.identity);
                if (quality != null)
                {
                    quality.transform.SetParent(qualityContent, false);
                    quality.name = name;
                    // The translation term is built from the name, so "Very High" looks up
                    // "QUALITY_VERY_HIGH".
                    quality.text = I2.Loc.LocalizationManager.GetTranslation($"QUALITY_{name.Replace(' ', '_').ToUpper()}");
                    quality.gameObject.SetActive(true);
                }
            }
            
            // The pagination's first child serves as the dot template, and the loop clones it
            // names.Count - 1 times. With 4 names this gives 4 dots, as long as the pagination
            // starts with a single child.
            Transform template = qualityScrollSnap.Pagination.transform.GetChild(0);
            for (int i = 1; i < names.Count; ++i)
            {
                Instantiate(template, qualityScrollSnap.Pagination.transform);
            }
            
            // The snap is set up only after every page and dot exists, and GotoScreen runs after
            // Setup.
            qualityScrollSnap.Setup(names.Count, qualityScrollSnap.DistributePages4Languages);
            qualityScrollSnap.GotoScreen(index);
        }

        /// <summary>
        /// Returns the current page index, which is the position of the chosen name in the list
        /// passed to SetupQualitySettings.
        /// </summary>
        public int GetSelectedQuality()
        {
            return qualityScrollSnap.CurrentScreen();
        }
    }

    /// <summary>
    /// Base for every settings dialog, giving each one the same Apply and Cancel buttons.
    /// </summary>
    public class DialogSettingsBase: Dialog
    {
        [SerializeField] private UIButtonContainer applyButtonContainer;
        public UIButton ApplyButton => applyButtonContainer.Button;
        [SerializeField] private UIButtonContainer cancelButtonContainer;
        public UIButton CancelButton => cancelButtonContainer.Button;
    }

    /// <summary>
    /// Dialog offering a title plus Skip and Return buttons.
    /// </summary>
    public class DialogSkip: Dialog
    {
        [SerializeField] private TextMeshProUGUI title;
        public TextMeshProUGUI Title => title;
        [SerializeField] private UIButton skipButton;
        public UIButton SkipButton => skipButton;
        [SerializeField] private UIButton returnButton;
        public UIButton ReturnButton => returnButton;
    }
}
