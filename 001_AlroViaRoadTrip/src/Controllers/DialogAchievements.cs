/*
 * Fills the achievements dialog as horizontal pages. The list is split into chunks of at most
 * maxContainerSize. Each chunk gets its own grid container that copies the content's grid
 * settings, placed one content width to the right of the previous one. The scroll snap is set to
 * one screen per page, and unlocked achievements are counted for the view's count display.
 */
namespace AlroVia.RoadTrip.Controllers
{
    using System.Collections.Generic;
    using System.Linq;
    using AlroVia.RoadTrip.Achievements;
    using AlroVia.RoadTrip.Player;
    using AlroVia.RoadTrip.Views;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    [CreateAssetMenu(menuName = "RoadTripUSA/Dialogs/DialogAchievements", fileName = "Assets/Resources/Dialogs/dialog_achievements")]
    public class DialogAchievements : DialogBase<DialogAchievements, Views.DialogAchievements> {
        [SerializeField] private AchievementItem achievementItemPrefab;
        /// <summary>
        /// Must be greater than zero, or CalcContainerSizes never ends for a non-empty list.
        /// </summary>
        [SerializeField] private int maxContainerSize;

        protected override void Setup() {
        }

        /// <summary>
        /// Expects Load to have run, since it builds everything under dialogView.Content.
        /// </summary>
        public void Setup(List<Achievement> achievements) {
            var count = 0;
            var achievementCount = achievements.Count;
            var sizes = CalcContainerSizes(achievementCount);
            // The content's own grid serves as the template whose settings each page container
            // copies.
            var gridLayoutGroup = dialogView.Content.GetComponent<GridLayoutGroup>();
            var contentWidth = dialogView.Content.rect.width;
            var x = 0f;

            var skip = 0;
            foreach (var size in sizes) {
                var containerObj = new GameObject("container", typeof(GridLayoutGroup));
                containerObj.transform.SetParent(dialogView.Content, false);
                var containerGridLayoutGroup = containerObj.GetComponent<GridLayoutGroup>();
                containerGridLayoutGroup.cellSize = gridLayoutGroup.cellSize;
                containerGridLayoutGroup.constraint = gridLayoutGroup.constraint;
                containerGridLayoutGroup.childAlignment = gridLayoutGroup.childAlignment;
                containerGridLayoutGroup.spacing = gridLayoutGroup.spacing;
                containerGridLayoutGroup.padding = gridLayoutGroup.padding;
                containerGridLayoutGroup.startAxis = gridLayoutGroup.startAxis;
                containerGridLayoutGroup.startCorner = gridLayoutGroup.startCorner;
                var containerRectTransform = containerObj.GetComponent<RectTransform>();
                // Each page is as large as the content, anchored at its left middle and shifted by
                // its page index times the content width: with width 800, the third page sits at x
                // = 1600.
                containerRectTransform.sizeDelta = dialogView.Content.rect.size;
                containerRectTransform.anchorMin = containerRectTransform.anchorMax = new Vector2(0f, 0.5f);
                containerRectTransform.pivot = new Vector2(0f, 0.5f);
                containerRectTransform.anchoredPosition = new Vector2(x, 0);

                // skip is the sum of earlier page sizes, so each page takes the next chunk in list
                // order.
                var achievementsInPage = achievements.Skip(skip).Take(size).ToList();
                foreach (var achievement in achievementsInPage) {
                    var achievementItem =
                        GameObject.Instantiate(achievementItemPrefab, containerRectTransform);
                    if (achievementItem != null) {
                        var description = I2.Loc.LocalizationManager.GetTranslation(achievement.Description);
                        var unlocked =
                            playerProgress.GetIsAchievementUnlocked(achievement.Id, out var unlockedDateTime);
                        achievementItem.name = achievement.Id;
                        achievementItem.Setup(description, achievement.IconResource, unlocked);
                        // Only achievements whose item was created are counted, and only when
                        // unlocked.
                        count += unlocked ? 1 : 0;
                    }
                }

                skip += size;
                x += contentWidth;
            }

            // One scroll screen per page, starting on the first.
            dialogView.ScrollSnap.Setup(sizes.Count, dialogView.ScrollSnap.Distribute2BonusMap);
            dialogView.ScrollSnap.GotoScreen(0, true);
            dialogView.SetCount(count, achievementCount);
        }

        /// <summary>
        /// Splits count into full pages plus a remainder. With maxContainerSize 6, a count of 14
        /// gives 6, 6, 2 and a count of 12 gives 6, 6. A count of zero gives an empty list.
        /// </summary>
        List<int> CalcContainerSizes(int count) {
            var sizeList = new List<int>();
            var size = maxContainerSize;
            while (count > 0) {
                sizeList.Add(size);
                count -= size;
                if (count < size) {
                    size = count;
                }
            }

            return sizeList;
        }
    }
}
