/*
 * Gathers achievements declared by AchievementAttribute on methods, binds those methods on a live
 * object as unlock rules, and tracks which ones unlock. Start registers each declared id once.
 * AddRules binds one object's methods and resets session state. CheckAchievementRules runs the
 * bound rules, recording unlocks and queuing badges, and SetAchievements writes the recorded ids
 * to PlayerProgress. Start, AddRules, CheckAchievementRules and ShowBadges return at once unless
 * the app is the collector's edition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Player;
using ModestTree;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Achievements {
    public class AchievementsManager : MonoBehaviour {
        [Inject] private PlayerProgress playerProgress;
        [Inject] private App app;

        /// <summary>
        /// Registry of declared achievements by id, filled in Start; it stays empty outside the
        /// collector's edition.
        /// </summary>
        private readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        /// <summary>
        /// Achievements whose rules are bound to the object last passed to AddRules.
        /// </summary>
        private readonly HashSet<Achievement> cachedAchievements = new HashSet<Achievement>();
        /// <summary>
        /// Ids unlocked since the last AddRules or SetAchievements and not yet written to
        /// PlayerProgress.
        /// </summary>
        private readonly HashSet<string> unlocked = new HashSet<string>();
        /// <summary>
        /// Badges awaiting display. ShowBadges passes this queue itself, so the callback decides
        /// what to dequeue.
        /// </summary>
        private readonly Queue<Achievement> badges = new Queue<Achievement>();

        private static readonly ILogger log = UnityEngine.Debug.unityLogger;

        public List<Achievement> Achievements => achievements.Values.ToList();

        public void Start() {
            if (!app.IsCollectorsEdition) {
                return;
            }
            var assembly = Assembly.GetExecutingAssembly();
            
            log.Log(assembly.FullName ?? "");
            var classes = assembly.GetTypes().Where(type => !type.IsAbstract && type.IsClass).ToList();
            foreach (var @class in classes) {
                var methods = GetMethods(@class);
                foreach (var method in methods.ToList()) {
                    // AttributeUsage allows one per method, so SingleOrDefault yields it or null.
                    // When two methods share an id, the first one found is kept.
                    var attribute = method.AllAttributes<AchievementAttribute>().SingleOrDefault();
                    if (attribute != null) {
                        log.Log($"found {attribute.Id} on method {method.Name} in class {@class.Name}");
                        if (!achievements.ContainsKey(attribute.Id)) {
                            var achievement = attribute.Achievement;
                            achievements.Add(attribute.Id, achievement);
                        }
                    }
                }
            }
        }

        public void AddRules(object obj) {
            if (!app.IsCollectorsEdition) {
                return;
            }
            cachedAchievements.Clear();
            var type = obj.GetType();
            var methods = GetMethods(type);
            foreach (var method in methods.ToList()) {
                var attribute = method.AllAttributes<AchievementAttribute>().SingleOrDefault();
                if (attribute != null) {
                    log.Log($"found {attribute.Id} on method {method.Name} in class {type.Name}");
                    // Throws KeyNotFoundException if Start has not registered this id.
                    var achievement = achievements[attribute.Id];
                    if (achievement != null) {
                        cachedAchievements.Add(achievement);
                        // CreateDelegate throws ArgumentException unless the method takes no
                        // parameters and returns bool.
                        achievement.Rule = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), obj, method);
                    }
                }
            }
            // Resetting here drops unlocks from an earlier rules object that SetAchievements has
            // not yet saved.
            badges.Clear();
            unlocked.Clear();
        }

        public void CheckAchievementRules() {
            if (!app.IsCollectorsEdition) {
                return;
            }
            // ToList snapshots the filter first, because adding to unlocked inside the loop
            // changes what GetAvailableAchievements yields. Once an id is in unlocked it is
            // skipped on later calls, so each achievement is queued at most once per session.
            foreach (var achievement in GetAvailableAchievements().ToList()) {
                if (achievement.Rule()) {
                    log.Log($"unlocked {achievement.Id}");
                    unlocked.Add(achievement.Id);
                    badges.Enqueue(achievement);
                }
            }
        }

        public void ShowBadges(Action<Queue<Achievement>> showBadge) {
            if (!app.IsCollectorsEdition) {
                return;
            }
            showBadge?.Invoke(badges);
        }

        public bool GetIsAchievementUnlocked() {
            return GetAchievementsToUnlock().Any();
        }

        public void ShowAchievements(Action<IEnumerator<Achievement>, Action> showAchievementUnlocked, Action onAllAchievementsShown) {
            // The list is a snapshot taken at call time, and the enumerator is disposed as soon as
            // the callback returns.
            using (IEnumerator<Achievement> enumerator = GetAchievementsToUnlock().ToList().GetEnumerator()) {
                showAchievementUnlocked?.Invoke(enumerator, onAllAchievementsShown);
            }
        }

        private IEnumerable<Achievement> GetAchievementsToUnlock() {
            foreach (var keyValuePair in achievements) {
                // Yields an achievement only when the progress lookup returns true and its out
                // flag reports false.
                if (playerProgress.GetIsAchievementUnlocked(keyValuePair.Key, out var isUnlocked) && !isUnlocked) {
                    yield return keyValuePair.Value;
                }
            }
        }

        public void SetAchievements() {
            foreach (var achievementId in unlocked) {
                playerProgress.SetIsAchievementUnlocked(achievementId, false);
            }
            unlocked.Clear();
        }
        
        private IEnumerable<Achievement> GetAvailableAchievements() {
            return cachedAchievements.Where(achievement => !GetIsUnlocked(achievement.Id));
        }

        private bool GetIsUnlocked(string achievementId) {
            // Here the progress lookup's return value alone decides; its out flag is discarded.
            return unlocked.Contains(achievementId) || playerProgress.GetIsAchievementUnlocked(achievementId, out _);
        }

        /// <summary>
        /// Static methods are not searched, and private methods declared in base classes are not
        /// returned.
        /// </summary>
        private static MethodInfo[] GetMethods(Type type) {
            return type.GetMethods(BindingFlags.Public
                | BindingFlags.NonPublic
                | BindingFlags.Instance);
        }
    }
}
