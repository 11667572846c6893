/*
 * Fills the dialog's two localized texts with counts through their VALUE parameters, and shows the
 * unlimited-mode notice only while that mode is still locked.
 */
using I2.Loc;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSceneAllSpecialItemsFound : DialogAllFoundBase
    {
        [SerializeField]
        private LocalizationParamsManager unlimitedMode;
        [SerializeField]
        private LocalizationParamsManager robots;
        public void Setup(int totalSpecialItemCount, int bonusItemsRemain, bool isUnlimitedModeUnlocked)
        {
            unlimitedMode.gameObject.SetActive(!isUnlimitedModeUnlocked);
            unlimitedMode.SetParameterValue("VALUE", totalSpecialItemCount.ToString());
            robots.SetParameterValue("VALUE", bonusItemsRemain.ToString());
        }
    }
}
