/*
 * Configures the scene entry dialog. Public properties expose its texts, images and play button
 * for a caller to fill, while the Setup and Show methods toggle level progress, the item panels
 * and the filled item icons from counts and flags passed in.
 */
using I2.Loc;
using AlroVia.RoadTrip.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSceneEnter : Dialog
    {
        [Header("Buttons")]
        [SerializeField]
        private UIButtonContainer playButtonContainer;

        [Header("Scene")]
        [SerializeField]
        private TextMeshProUGUI location;
        [SerializeField]
        private TextMeshProUGUI state;
        [SerializeField]
        private Image sceneThumbnail;
        
        [Header("Level Progress")]
        [SerializeField]
        private LocalizationParamsManager levelCount;
        [SerializeField]
        private LocalizationParamsManager levelCompletion;
        [SerializeField]
        private Image levelProgress;

        [Header("Game Mode")]
        [SerializeField]
        private TextMeshProUGUI mode;
        [SerializeField]
        private TextMeshProUGUI modeDescription;
        [SerializeField]
        private Image collectorsEdition;

        [Header("Items")]
        [SerializeField]
        private GameObject items;
        [SerializeField]
        private GameObject specialItemsAvailable;
        [SerializeField]
        private GameObject specialItemsAllFound;
        [SerializeField]
        private GameObject bonusItemsAvailable;
        [SerializeField]
        private GameObject bonusItemsAllFound;
        [SerializeField]
        private List<Image> bonusItems;
        [SerializeField]
        private List<Image> bonusItemsFilled;
        [SerializeField]
        private List<Image> specialItems;
        [SerializeField]
        private List<Image> specialItemsFilled;

        public UIButton PlayButton => playButtonContainer.Button;
        public TextMeshProUGUI Location => location;
        public TextMeshProUGUI State => state;
        public Image SceneThumbnail => sceneThumbnail;
        public TextMeshProUGUI Mode => mode;
        public TextMeshProUGUI ModeDescription => modeDescription;
        public Image CollectorsEdition => collectorsEdition;

        /// <summary>
        /// The fill is count/total: count 3 of total 10 gives a 0.3 fill and 30 percent, while
        /// COUNT shows 4 because count + 1 is displayed. Both localization managers are optional
        /// and are skipped when unassigned.
        /// </summary>
        public void SetupLevelProgress(int count, int total)
        {
            float value = (float)count / total;
            float percent = value * 100f;

            levelProgress.fillAmount = value;
            if (levelCount != null)
            {
                levelCount.SetParameterValue("COUNT", (count + 1).ToString());
                levelCount.SetParameterValue("TOTAL", total.ToString());
            }
            if (levelCompletion != null)
            {
                // N0 rounds the percent to a whole number, so 33.3 shows as 33.
                levelCompletion.SetParameterValue("PERCENT", $"{percent:N0}");
            }
        }

        public void SetupItems(bool isEnabled)
        {
            items.gameObject.SetActive(isEnabled);
        }

        /// <summary>
        /// When enabled, exactly one of the available and all-found objects is shown; when
        /// disabled, both are hidden.
        /// </summary>
        public void SetupSpecialItems(bool allFound, bool isEnabled)
        {
            specialItemsAvailable.SetActive(isEnabled & !allFound);
            specialItemsAllFound.SetActive(isEnabled & allFound);
        }

        /// <summary>
        /// Applies the same rule as SetupSpecialItems to the bonus objects.
        /// </summary>
        public void SetupBonusItem(bool allFound, bool isEnabled)
        {
            bonusItemsAllFound.SetActive(isEnabled & allFound);
            bonusItemsAvailable.SetActive(isEnabled & !allFound);
        }

        /// <summary>
        /// Activates the first bonusItemCount filled icons and hides the rest. A count above the
        /// list length shows all of them, and zero hides all of them.
        /// </summary>
        public void ShowBonusItems(int bonusItemCount)
        {
            for (int i = 0; i < bonusItemsFilled.Count; i++)
            {
                bonusItemsFilled[i].gameObject.SetActive(i < bonusItemCount);
            }
        }

        /// <summary>
        /// Works like ShowBonusItems, over the special item icons.
        /// </summary>
        public void ShowSpecialItems(int specialItemCount)
        {
            for (int i = 0; i < specialItemsFilled.Count; i++)
            {
                specialItemsFilled[i].gameObject.SetActive(i < specialItemCount);
            }
        }
    }
}
