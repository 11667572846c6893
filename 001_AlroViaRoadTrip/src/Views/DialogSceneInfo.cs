/*
 * Exposes the scene info dialog's texts, images and play button through read-only properties for a
 * caller to fill, and shows item icons by count.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSceneInfo : Dialog
    {
        [SerializeField]
        private TextMeshProUGUI location;
        [SerializeField]
        private TextMeshProUGUI city;
        [SerializeField]
        private Image timedImage;
        [SerializeField]
        private Image unlimitedImage;
        [SerializeField]
        private Image nightImage;
        [SerializeField]
        private Image modeImage;
        [SerializeField]
        private Image sceneImage;
        [SerializeField]
        private Button playButton;
        [SerializeField]
        private TextMeshProUGUI mode;
        [SerializeField]
        private TextMeshProUGUI modeDesc;
        [SerializeField]
        private List<Image> bonusItems;
        [SerializeField]
        private List<Image> specialItems;

        /// <summary>
        /// These properties return the serialized components themselves, so callers change the
        /// dialog by editing those components directly.
        /// </summary>
        public TextMeshProUGUI Location => location;
        public TextMeshProUGUI City => city;
        public Image ModeImage => modeImage;
        public Button PlayButton => playButton;
        public TextMeshProUGUI Mode => mode;
        public TextMeshProUGUI ModeDesc => modeDesc;
        public Image SceneImage => sceneImage;
        public Image NightImage => nightImage;
        public Image UnlimitedImage => unlimitedImage;
        public Image TimedImage => timedImage;

        /// <summary>
        /// Activates the bonus images whose index is below bonusItemCount; for example, count 2 of
        /// four shows indices 0 and 1. Zero or a negative count hides all of them.
        /// </summary>
        public void ShowBonusItems(int bonusItemCount)
        {
            for (int i = 0; i < bonusItems.Count; i++)
            {
                bonusItems[i].gameObject.SetActive(i < bonusItemCount);
            }
        }

        /// <summary>
        /// Applies the same rule to the special item images.
        /// </summary>
        public void ShowSpecialItems(int specialItemCount)
        {
            for (int i = 0; i < specialItems.Count; i++)
            {
                specialItems[i].gameObject.SetActive(i < specialItemCount);
            }
        }
    }
}
