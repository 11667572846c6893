/*
 * Fills the badge view with an achievement's translated unlock text and icon, and holds the view
 * once it has opened.
 */
using AlroVia.RoadTrip.Achievements;
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    [CreateAssetMenu(menuName = "RoadTripUSA/Badges/DialogAchievementUnlocked", fileName = "Assets/Resources/Dialogs/badge_achievement_unlocked")]
    public class BadgeAchievementUnlocked : BadgeBase<BadgeAchievementUnlocked, Views.BadgeAchievementUnlocked>
    {
        public void Setup(Achievement achievement)
        {
            badgeView.Setup(I2.Loc.LocalizationManager.GetTranslation(achievement.Unlocked), achievement.IconResource);
            // Replaces any earlier after-open callback; Load must run first so that badgeView is
            // set.
            OnAfterOpen((BadgeAchievementUnlocked unlocked) =>
                {
                    badgeView.Hold();
                }
            );
        }
    }
}
