using System.Linq;
using AlroVia.RoadTrip.Achievements;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.Dialogs
{
    /// <summary>J7 and J22: the high-score table of every profile and the achievements list.</summary>
    public class ScoreDialogTests : DialogTest
    {
        /// <summary>
        /// Bob and the table's Max share 1500, so the table entry must sort first; Zed at 100 falls
        /// below every profile.
        /// </summary>
        [Fact]
        public void HighScoresRankEveryProfileWithTheTableEntriesFirstOnATie()
        {
            GameManager.Setup(10);
            // Ann's and Bob's scores exist only in their files, so the dialog has to read every
            // profile's saved progress to rank them.
            AddProfile("Ann", 500, 0);
            AddProfile("Bob", 1500, 3725);
            // The current player's score is set in memory only; the check at the end expects it on
            // disk once the dialog has opened.
            Progress.TotalScore = 1000;
            var table = ScriptableObject.CreateInstance<PlayerHighScoresTable>();
            table.PlayerHighScoreInfos.Add(new PlayerHighScoreInfo { Name = "Max", Avatar = "max", Score = 1500 });
            table.PlayerHighScoreInfos.Add(new PlayerHighScoreInfo { Name = "Zed", Avatar = "max", Score = 100 });
            var highScores = Dialog<RoadTrip.Controllers.DialogHighScores>(HighScoresView(),
                "playerHighScoresRowPrefab", Row(), "playerHighScoresTable", table);
            Install(highScores);

            highScores.Load().Open();
            Settle();

            var rows = Shown<RoadTrip.Views.DialogHighScores>().Content.GetComponentsInChildren<PlayerHighScoresRow>();
            // Highest score first: 1500, 1500, 1000, 500, 100.
            Assert.Equal(new[] { "Max", "Bob", "Player 1", "Ann", "Zed" }, rows.Select(row => row.NameLabel.text));
            // Bob's 3725 seconds are 1 h, 2 min and 5 s.
            Assert.Equal("01:02:05", rows[1].TimeLabel.text);
            // Only the current player's name is underlined.
            Assert.Equal(new[] { false, false, true, false, false }, rows.Select(row => row.NameLabel.fontStyle == FontStyles.Underline));
            var saved = new PlayerProgress();
            saved.Load(Scene.PlayerProfiles.GetPlayerProfileDataPath());
            Assert.Equal(1000, saved.TotalScore);
        }

        [Fact]
        public void AchievementsArePagedAndTheUnlockedOnesShown()
        {
            // found_5_shields is unlocked, so it is shown at full alpha.
            Progress.SetIsAchievementUnlocked("found_5_shields", true);
            Progress.SetIsAchievementUnlocked("score_over_1million", false);
            // Twenty achievements at eight a page make pages of 8, 8 and 4.
            var achievements = Dialog<RoadTrip.Controllers.DialogAchievements>(AchievementsView(),
                "achievementItemPrefab", Item(), "maxContainerSize", 8);
            Install(achievements);

            achievements.Load();
            achievements.Setup(Resolve<AchievementsManager>().Achievements);
            achievements.Open();
            Settle();

            var view = Shown<RoadTrip.Views.DialogAchievements>();
            var pages = Enumerable.Range(0, view.Content.childCount).Select(i => view.Content.GetChild(i).childCount);
            Assert.Equal(new[] { 8, 8, 4 }, pages);
            Assert.Equal("2 / 20", Named<TextMeshProUGUI>(view, "Count").text);
            Assert.Equal(1f, Named<AchievementItem>(view, "found_5_shields").GetComponent<CanvasGroup>().alpha);
            Assert.Equal(1f, Named<AchievementItem>(view, "score_over_1million").GetComponent<CanvasGroup>().alpha);
            // A locked achievement keeps the prefab's alpha of 0.4.
            Assert.Equal(0.4f, Named<AchievementItem>(view, "found_50_shields").GetComponent<CanvasGroup>().alpha);
        }

        /// <summary>
        /// Only the profile's own file holds this score and time.
        /// </summary>
        private void AddProfile(string name, int score, float time)
        {
            var profiles = Scene.PlayerProfiles;
            var profile = profiles.CreateNewPlayerProfile(name, "bear");
            profiles.Add(profile);
            var progress = new PlayerProgress { TotalScore = score, TotalTime = time };
            progress.Save(profiles.GetPlayerProfileDataPath(profile));
        }

        private RoadTrip.Views.DialogHighScores HighScoresView()
        {
            var view = View<RoadTrip.Views.DialogHighScores>("DialogHighScores");
            var scroll = Child<ScrollRect>(view, "Scroll");
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(1200, 300);
            scroll.content = (RectTransform)Child<VerticalLayoutGroup>(scroll, "Content").transform;
            // Both avatars the rows use: the table's "max" and the profiles' "bear".
            return Set(view, "scrollRect", scroll, "avatars", new[] { Art("avatar_max"), Art("avatar_bear") });
        }

        private PlayerHighScoresRow Row()
        {
            var row = Prefab<PlayerHighScoresRow>("PlayerHighScoresRow");
            ((RectTransform)row.transform).sizeDelta = new Vector2(1200, 80);
            Set(row, "avatar", Child<Image>(row, "Avatar"));
            // Each label field is filled from a child of the same name.
            foreach (var label in new[] { "nameLabel", "scoreLabel", "timeLabel", "specialItemsLabel", "bonusItemsLabel", "maxLabel", "bearLabel", "ninjaLabel" })
            {
                Set(row, label, Child<TextMeshProUGUI>(row, label));
            }
            return row;
        }

        private AchievementItem Item()
        {
            var item = Prefab<AchievementItem>("AchievementItem");
            // Every item starts at 0.4 alpha; unlocked ones are raised to 1.
            return Set(item, "description", Child<TextMeshProUGUI>(item, "Description"), "icon", Child<Image>(item, "Icon"),
                "canvasGroup", item.gameObject.AddComponent<CanvasGroup>(), "alpha", 0.4f);
        }

        private RoadTrip.Views.DialogAchievements AchievementsView()
        {
            var view = View<RoadTrip.Views.DialogAchievements>("DialogAchievements");
            var scroll = Child<ScrollRect>(view, "Scroll");
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(1600, 800);
            var content = Child<GridLayoutGroup>(scroll, "Content");
            ((RectTransform)content.transform).sizeDelta = new Vector2(1600, 800);
            scroll.content = (RectTransform)content.transform;
            return Set(view, "scrollRect", scroll, "nextButtonContainer", ButtonIn(view, "Next"), "prevButtonContainer", ButtonIn(view, "Prev"),
                "label", Child<TextMeshProUGUI>(view, "Count"), "horizontalScrollSnap", scroll.gameObject.AddComponent<HorizontalScrollSnap>());
        }
    }
}
