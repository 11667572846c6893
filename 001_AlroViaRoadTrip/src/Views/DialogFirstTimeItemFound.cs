using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Shown the first time a special, bonus or hidden item is found: a text and a picture of what
    /// was found.
    /// </summary>
    public class DialogFirstTimeItemFound : Dialog
    {
        [SerializeField]
        private TextMeshProUGUI body;

        [SerializeField]
        private GameObject specialItem;

        [SerializeField]
        private GameObject bonusItem;

        [Header("Hidden items")]
        [SerializeField]
        private GameObject max;

        [SerializeField]
        private GameObject bear;

        [SerializeField]
        private GameObject ninja;

        public TextMeshProUGUI Body => body;

        public void HideItems()
        {
            specialItem.SetActive(false);
            bonusItem.SetActive(false);
            max.SetActive(false);
            bear.SetActive(false);
            ninja.SetActive(false);
        }

        public void ShowSpecialItem()
        {
            specialItem.SetActive(true);
        }

        public void ShowBonusItem()
        {
            bonusItem.SetActive(true);
        }

        /// <summary>
        /// Picks the character the way Scene names it: Max unless the id contains bear or ninja,
        /// ninja winning when it has both, e.g. bear1 shows the bear.
        /// </summary>
        public void ShowHiddenItem(string id)
        {
            var character = max;
            if (id.Contains("bear"))
            {
                character = bear;
            }

            if (id.Contains("ninja"))
            {
                character = ninja;
            }

            character.SetActive(true);
        }
    }
}
