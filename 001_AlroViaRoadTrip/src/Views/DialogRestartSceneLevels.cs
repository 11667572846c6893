using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Restart notice for a scene, with the special and bonus items already collected there.
    /// </summary>
    public class DialogRestartSceneLevels : DialogAllFoundBase
    {
        [SerializeField]
        private List<Image> bonusItems;
        [SerializeField]
        private List<Image> specialItems;

        /// <summary>
        /// Shows the first bonusItemCount icons and hides the rest, as DialogSceneInfo does.
        /// </summary>
        public void ShowBonusItems(int bonusItemCount)
        {
            for (int i = 0; i < bonusItems.Count; i++)
            {
                bonusItems[i].gameObject.SetActive(i < bonusItemCount);
            }
        }

        public void ShowSpecialItems(int specialItemCount)
        {
            for (int i = 0; i < specialItems.Count; i++)
            {
                specialItems[i].gameObject.SetActive(i < specialItemCount);
            }
        }
    }
}
