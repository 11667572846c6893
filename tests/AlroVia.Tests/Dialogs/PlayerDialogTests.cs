using System.IO;
using System.Linq;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.Dialogs
{
    /// <summary>J4: create and rename player profiles through the player picker (selecting and deleting: MainMenuTests).</summary>
    public class PlayerDialogTests : DialogTest
    {
        private readonly RoadTrip.Controllers.DialogSelectPlayer selectPlayer;

        public PlayerDialogTests()
        {
            selectPlayer = Dialog<RoadTrip.Controllers.DialogSelectPlayer>(SelectPlayerView(), "playerPrefab", ProfileItem());
            Install(selectPlayer, Dialog<RoadTrip.Controllers.DialogNewPlayer>(NewPlayerView()),
                Dialog<RoadTrip.Controllers.DialogConfirmation>(ConfirmationView()));
        }

        private PlayerProfiles Profiles => Scene.PlayerProfiles;

        private string ProfilesFile => File.ReadAllText(Path.Combine(DataPath, "profiles.json"));

        [Fact]
        public void CreatingAPlayerSavesItsProfileAndSelectsIt()
        {
            // A fresh picker already lists the default profile "Player 1".
            var picker = OpenSelectPlayer();
            Click(picker.CreateNewPlayerButton);
            var form = Shown<RoadTrip.Views.DialogNewPlayer>();
            form.PlayerName = "Ann";
            // The avatar is taken from the chosen toggle: avatar_bear gives "bear".
            Named<Toggle>(form, "avatar_bear").isOn = true;
            Click(form.ApplyButton);

            var ann = Profiles.Profiles.Single(profile => profile.Name == "Ann");
            Assert.Equal("bear", ann.Avatar);
            // The quoted name in profiles.json shows the list was written to disk, not only kept
            // in memory.
            Assert.Contains("\"Ann\"", ProfilesFile);
            // Each profile gets a folder named by its Id, holding its settings and progress files.
            Assert.True(File.Exists(Path.Combine(DataPath, ann.Id, "player_settings.json")));
            Assert.True(File.Exists(Path.Combine(DataPath, ann.Id, "player_progress.json")));
            // A new profile is appended after the existing ones and becomes the selected one.
            Assert.Equal(new[] { "Player 1", "Ann" }, Cells().Select(cell => cell.PlayerName.text));
            Assert.True(Cell("Ann").IsSelected);
            Assert.False(Cell("Player 1").IsSelected);
            Assert.Equal("avatar_bear", Named<Image>(Cell("Ann"), "Avatar").sprite.name);
            // Apply closes the form and leaves the picker usable again.
            Assert.Null(Shown<RoadTrip.Views.DialogNewPlayer>());
            Assert.True(picker.IsInteractable);
        }

        [Fact]
        public void AnEmptyNameIsRefusedAndNoPlayerIsCreated()
        {
            var picker = OpenSelectPlayer();
            Click(picker.CreateNewPlayerButton);
            var form = Shown<RoadTrip.Views.DialogNewPlayer>();
            Click(form.ApplyButton);

            // Apply with an empty name keeps the same form open and shows the MissingName hint.
            Assert.Same(form, Shown<RoadTrip.Views.DialogNewPlayer>());
            Assert.True(form.transform.Find("MissingName").gameObject.activeSelf);

            Click(form.CancelButton);
            Assert.Null(Shown<RoadTrip.Views.DialogNewPlayer>());
            // Cancelling leaves only the default profile, its cell and one folder under DataPath,
            // so nothing was saved for the refused name.
            Assert.Single(Profiles.Profiles);
            Assert.Single(Cells());
            Assert.Single(Directory.GetDirectories(DataPath));
        }

        [Fact]
        public void EditingAPlayerRenamesItAndSavesTheProfiles()
        {
            OpenSelectPlayer();
            // Edit reuses the new-player form, filled with the profile's current name.
            Click(Named<Button>(Cell("Player 1"), "Edit"));
            var form = Shown<RoadTrip.Views.DialogNewPlayer>();
            Assert.Equal("Player 1", form.PlayerName);
            form.PlayerName = "Max";
            Named<Toggle>(form, "avatar_bear").isOn = true;
            Click(form.ApplyButton);

            // Player 1 is the current profile, so the rename shows through Current.
            Assert.Equal("Max", Profiles.Current.Name);
            Assert.Equal("bear", Profiles.Current.Avatar);
            Assert.Contains("\"Max\"", ProfilesFile);
            Assert.Equal("Max", Cells().Single().PlayerName.text);
            Assert.Equal("avatar_bear", Named<Image>(Cells().Single(), "Avatar").sprite.name);
        }

        private RoadTrip.Views.DialogSelectPlayer OpenSelectPlayer()
        {
            selectPlayer.Load().Open();
            Settle();
            return Shown<RoadTrip.Views.DialogSelectPlayer>();
        }

        private PlayerProfileItem[] Cells() => Shown<RoadTrip.Views.DialogSelectPlayer>().Content.GetComponentsInChildren<PlayerProfileItem>();

        /// <summary>
        /// Single also fails if two cells share a name.
        /// </summary>
        private PlayerProfileItem Cell(string name) => Cells().Single(cell => cell.PlayerName.text == name);

        private RoadTrip.Views.DialogSelectPlayer SelectPlayerView()
        {
            var view = View<RoadTrip.Views.DialogSelectPlayer>("DialogSelectPlayer");
            var scroll = Child<ScrollRect>(view, "Scroll");
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(600, 250);
            scroll.content = (RectTransform)Child<VerticalLayoutGroup>(scroll, "Content").transform;
            return Set(view, "scrollRect", scroll,
                "createNewPlayerButtonContainer", ButtonIn(view, "CreateNewPlayer"),
                "selectPlayerButtonContainer", ButtonIn(view, "SelectPlayer"),
                "avatars", new[] { Art("avatar_max"), Art("avatar_bear") },
                "avatarsSelected", new[] { Art("avatar_max_selected"), Art("avatar_bear_selected") });
        }

        private PlayerProfileItem ProfileItem()
        {
            var item = Prefab<PlayerProfileItem>("PlayerProfileItem");
            item.gameObject.AddComponent<CanvasGroup>();
            item.gameObject.AddComponent<LayoutElement>().minHeight = 100;
            return Set(item, "avatar", Child<Image>(item, "Avatar"), "selectedAvatar", Child<Image>(item, "SelectedAvatar"),
                "deleteButton", Child<Button>(item, "Delete"), "editButton", Child<Button>(item, "Edit"),
                "playerName", Child<TextMeshProUGUI>(item, "Name"), "selectedToggle", Child<Toggle>(item, "Selected"));
        }

        private RoadTrip.Views.DialogNewPlayer NewPlayerView()
        {
            var view = View<RoadTrip.Views.DialogNewPlayer>("DialogNewPlayer");
            var group = Child<ToggleGroup>(view, "Avatars");
            // Joining one ToggleGroup makes the avatar choices exclusive.
            var avatars = new[] { "avatar_max", "avatar_bear" }.Select(name =>
            {
                var toggle = Child<Toggle>(group, name);
                toggle.group = group;
                return toggle;
            }).ToList();
            return Set(view, "title", Child<TextMeshProUGUI>(view, "Title"), "playerName", Child<TMP_InputField>(view, "Name"),
                "missingPlayerName", Child<RectTransform>(view, "MissingName").gameObject, "avatars", avatars,
                "applyButton", Child<RoadTrip.UI.UIButton>(view, "Apply"), "cancelButton", Child<RoadTrip.UI.UIButton>(view, "Cancel"));
        }

        private RoadTrip.Views.DialogConfirmation ConfirmationView()
        {
            var view = View<RoadTrip.Views.DialogConfirmation>("DialogConfirmation");
            return Set(view, "title", Child<TextMeshProUGUI>(view, "Title"), "body", Child<TextMeshProUGUI>(view, "Body"),
                "noButton", Child<RoadTrip.UI.UIButton>(view, "No"), "yesButton", Child<RoadTrip.UI.UIButton>(view, "Yes"));
        }
    }
}
