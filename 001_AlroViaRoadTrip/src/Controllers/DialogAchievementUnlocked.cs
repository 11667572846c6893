/*
 * Dialog for an unlocked achievement. Its Open-time Setup does nothing, so callers pass the text
 * and icon path through Setup(text, path) after Load.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogAchievementUnlocked", fileName = "Assets/Resources/Dialogs/dialog_achievement_unlocked")]
    public class DialogAchievementUnlocked : DialogBase<DialogAchievementUnlocked, Views.DialogAchievementUnlocked> {
        protected override void Setup() {
        }

        public void Setup(string text, string iconResourcePath) {
            dialogView.Setup(text, iconResourcePath);
        }
    }
}
