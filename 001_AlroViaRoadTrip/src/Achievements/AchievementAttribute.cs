/*
 * Carries an achievement's definition on a method. The constructor builds an Achievement with the
 * given id, and the named properties Description, Unlocked and Icon write straight into that
 * instance, which AchievementsManager later registers by id.
 */
using System;

namespace AlroVia.RoadTrip.Achievements {
    /// <summary>
    /// Inherited = false, together with the default single use, leaves at most one such attribute
    /// per method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class AchievementAttribute : Attribute {
        private readonly Achievement achievement;

        public AchievementAttribute(string id) {
            achievement = new Achievement {
                Id = id
            };
        }

        public Achievement Achievement => achievement;

        public string Id => achievement.Id;
        
        public string Description {
            get => achievement.Description;
            set => achievement.Description = value;
        }

        public string Unlocked {
            get => achievement.Unlocked;
            set => achievement.Unlocked = value;
        }

        public string Icon {
            get => achievement.IconResource;
            set => achievement.IconResource = value;
        }
    }
}
