using I2.Loc;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSceneAllBonusItemsFound : DialogAllFoundBase
    {
        [SerializeField]
        private LocalizationParamsManager bonusGamesMode;
        [SerializeField]
        private LocalizationParamsManager shields;
        public void Setup(int totalBonusItemCount, int specialItemsRemain, bool isBonusGamesModeUnlocked)
        {
            // The bonus-games notice is hidden once that mode is unlocked, but its VALUE is still
            // filled in so the text is ready whenever the object is shown.
            bonusGamesMode.gameObject.SetActive(!isBonusGamesModeUnlocked);
            bonusGamesMode.SetParameterValue("VALUE", totalBonusItemCount.ToString());
            shields.SetParameterValue("VALUE", specialItemsRemain.ToString());
        }
    }
}
