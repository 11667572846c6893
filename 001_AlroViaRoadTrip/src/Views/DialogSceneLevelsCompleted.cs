/*
 * Fills the levels-completed dialog. Each unlock notice is shown only while its mode is still
 * locked and gets its item total as VALUE. The finale panel appears only in unlimited mode,
 * showing completed and total scene counts.
 */
using I2.Loc;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSceneLevelsCompleted : DialogAllFoundBase
    {
        [SerializeField]
        private LocalizationParamsManager bonusGamesMode;
        [SerializeField]
        private LocalizationParamsManager unlimitedMode;
        [SerializeField]
        private LocalizationParamsManager finale;
        [SerializeField]
        private GameObject panelFinale;
        public void Setup(int totalSpecialItems, int totalBonusItems, int unlimitedModeScenesCompleted, int totalScenes, 
            bool isUnlimitedModeUnlocked, bool isBonusGamesModeUnlocked, bool isUnlimitedMode)
        {
            bonusGamesMode.gameObject.SetActive(!isBonusGamesModeUnlocked);
            bonusGamesMode.SetParameterValue("VALUE", totalBonusItems.ToString());

            unlimitedMode.gameObject.SetActive(!isUnlimitedModeUnlocked);
            unlimitedMode.SetParameterValue("VALUE", totalSpecialItems.ToString());

            panelFinale.SetActive(isUnlimitedMode);
            // The finale parameters are set whether or not the panel is shown.
            finale.SetParameterValue("VALUE", unlimitedModeScenesCompleted.ToString());
            finale.SetParameterValue("TOTAL", totalScenes.ToString());
        }
    }
}
