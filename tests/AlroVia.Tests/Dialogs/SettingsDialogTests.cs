using System.Linq;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Player;
using AlroVia.RoadTrip.Views;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlroVia.Tests.Dialogs
{
    /// <summary>J5: the audio, difficulty and language settings dialogs, and the opening count every dialog saves.</summary>
    public class SettingsDialogTests : DialogTest
    {
        /// <summary>
        /// The live settings in memory; Saved reads the disk, so the two can differ until Apply.
        /// </summary>
        private PlayerSettings Settings => Resolve<PlayerSettings>();

        /// <summary>The current player's settings as saved on disk.</summary>
        private PlayerSettings Saved
        {
            get
            {
                // A fresh instance, so nothing changed in memory shows up in what is read back.
                var saved = PlayerSettings.CreateNew();
                saved.Load(Scene.PlayerProfiles.GetPlayerProfileDataPath());
                return saved;
            }
        }

        [Fact]
        public void AudioApplyIsHeardAtOnceAndSaved()
        {
            var view = Open<RoadTrip.Controllers.DialogSettingsAudio, RoadTrip.Views.DialogSettingsAudio>(AudioView());
            // 0.8 is the default volume.
            Assert.Equal(0.8f, view.MusicSlider.value);

            // Moving the slider changes the mixer at once, before Apply: 0.1 gives -26.67 dB.
            view.MusicSlider.value = 0.1f;
            Assert.Equal(-26.67f, Scene.MusicPlayer.GetVolume(), 2);
            // Muting drops the channel to -80 dB, the same floor a volume of 0.001 reaches.
            view.SfxToggle.isOn = true;
            Assert.Equal(-80f, Scene.SfxPlayer.GetVolume());
            Click(view.ApplyButton);

            // Apply writes the slider value and both mutes to the profile's file, then closes the
            // dialog.
            Assert.Equal(0.1f, Saved.MusicVolume);
            Assert.True(Saved.IsSfxMuted);
            Assert.False(Saved.IsMusicMuted);
            Assert.Equal(-26.67f, Scene.MusicPlayer.GetVolume(), 2);
            Assert.Null(Shown<RoadTrip.Views.DialogSettingsAudio>());
        }

        [Fact]
        public void AudioCancelRestoresTheSavedVolumesAndMutes()
        {
            var view = Open<RoadTrip.Controllers.DialogSettingsAudio, RoadTrip.Views.DialogSettingsAudio>(AudioView());
            // 0.001 maps to -80 dB, so the slider alone reaches the mute level here.
            view.SfxSlider.value = 0.001f;
            view.MusicToggle.isOn = true;
            Assert.Equal(-80f, Scene.SfxPlayer.GetVolume(), 3);
            Assert.Equal(-80f, Scene.MusicPlayer.GetVolume());
            // Cancel has to undo both live changes, the slider and the mute.
            Click(view.CancelButton);

            // The saved 0.8, worked out by the same conversion rather than a fixed number.
            var saved = Settings.ConvertToDb(0.8f);
            Assert.Equal(saved, Scene.SfxPlayer.GetVolume(), 3);
            Assert.Equal(saved, Scene.MusicPlayer.GetVolume(), 3);
            Assert.Equal(0.8f, Settings.SfxVolume);
            Assert.False(Settings.IsMusicMuted);
            Assert.Equal(0.8f, Saved.SfxVolume);
        }

        [Fact]
        public void DifficultyApplySavesTheLevelPicked()
        {
            var view = Open<RoadTrip.Controllers.DialogSettingsDifficulty, RoadTrip.Views.DialogSettingsDifficulty>(DifficultyView());
            // Traveler is the level the defaults preselect.
            Assert.True(view.TravelerToggle.isOn);

            // The adventurer toggle stands for Difficulty.Hard.
            view.AdventurerToggle.isOn = true;
            Click(view.ApplyButton);

            Assert.Equal(PlayerSettings.Difficulty.Hard, Settings.CurrentDifficulty);
            Assert.Equal(PlayerSettings.Difficulty.Hard, Saved.CurrentDifficulty);
            Assert.Null(Shown<RoadTrip.Views.DialogSettingsDifficulty>());
        }

        [Fact]
        public void LanguageListsTheSupportedOnesAndApplySwitchesAndSaves()
        {
            // French joins the config's supported list; German is offered by the view but not
            // supported, so it gets no row.
            Resolve<Config>().SupportedLanguages.Add("fr");
            // A build that supports French has it in its language source.
            LocalizationManager.Sources[0].Import_CSV(string.Empty, "Key,French [fr]", eSpreadsheetUpdateMode.AddNewTerms);
            var view = Open<RoadTrip.Controllers.DialogSettingsLanguages, RoadTrip.Views.DialogSettingsLanguages>(LanguagesView("en", "fr", "de"));
            var rows = view.GetComponentsInChildren<SettingsLanguage>();
            Assert.Equal(new[] { "en", "fr" }, rows.Select(row => row.LanguageCode));
            // The current language, English, starts selected.
            Assert.True(rows[0].IsSelected);

            rows[1].IsSelected = true;
            // The rows share a toggle group, so picking French clears English.
            Assert.False(rows[0].IsSelected);
            Click(view.ApplyButton);

            Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);
            Assert.Equal("fr", Settings.LanguageCode);
            Assert.Equal("fr", Saved.LanguageCode);
        }

        [Fact]
        public void EveryOpeningIsCountedInTheSavedProgress()
        {
            // The second opening is neither closed nor settled; its count must be saved as it
            // opens.
            var difficulty = Dialog<RoadTrip.Controllers.DialogSettingsDifficulty>(DifficultyView());
            Install(difficulty);
            difficulty.Load().Open();
            Settle();
            Click(Shown<RoadTrip.Views.DialogSettingsDifficulty>().CancelButton);
            difficulty.Load().Open();

            var saved = new PlayerProgress();
            saved.Load(Scene.PlayerProfiles.GetPlayerProfileDataPath());
            Assert.Equal(2, saved.GetDialogOpenedCount("DialogSettingsDifficulty"));
            // The controller's own count agrees with the saved one.
            Assert.Equal(2, difficulty.GetOpenedCount());
        }

        /// <summary>
        /// Builds the controller on the given view, opens it and returns the view once shown.
        /// </summary>
        private TView Open<TDialog, TView>(TView prefab)
            where TDialog : RoadTrip.Controllers.DialogBase<TDialog, TView> where TView : RoadTrip.UI.UICanvasGroup
        {
            var dialog = Dialog<TDialog>(prefab);
            Install(dialog);
            dialog.Load().Open();
            Settle();
            return Shown<TView>();
        }

        private T Buttons<T>(T view) where T : DialogSettingsBase =>
            Set(view, "applyButtonContainer", ButtonIn(view, "Apply"), "cancelButtonContainer", ButtonIn(view, "Cancel"));

        private RoadTrip.Views.DialogSettingsAudio AudioView()
        {
            var view = Buttons(View<RoadTrip.Views.DialogSettingsAudio>("DialogSettingsAudio"));
            return Set(view, "musicSlider", Child<Slider>(view, "Music"), "sfxSlider", Child<Slider>(view, "Sfx"),
                "musicToggle", Child<Toggle>(view, "MusicMute"), "sfxToggle", Child<Toggle>(view, "SfxMute"));
        }

        private RoadTrip.Views.DialogSettingsDifficulty DifficultyView()
        {
            var view = Buttons(View<RoadTrip.Views.DialogSettingsDifficulty>("DialogSettingsDifficulty"));
            var group = Child<ToggleGroup>(view, "Levels");
            foreach (var name in new[] { "touristToggle", "travelerToggle", "explorerToggle", "adventurerToggle" })
            {
                var toggle = Child<Toggle>(group, name);
                // Without the shared group, turning one level on would leave the others on too.
                toggle.group = group;
                Set(view, name, toggle);
            }
            return view;
        }

        private RoadTrip.Views.DialogSettingsLanguages LanguagesView(params string[] codes)
        {
            var view = Buttons(View<RoadTrip.Views.DialogSettingsLanguages>("DialogSettingsLanguages"));
            var row = Prefab<Toggle>("Language").gameObject.AddComponent<SettingsLanguage>();
            Set(row, "label", Child<TextMeshProUGUI>(row, "Label"), "flag", Child<Image>(row, "Flag"), "flagSelected", Child<Image>(row, "FlagSelected"));
            // Each language's term is LANGUAGE_ followed by its code, e.g. LANGUAGE_fr.
            var infos = codes.Select(code => Set(new LanguageInfo(), "code", code, "term", "LANGUAGE_" + code)).ToList();
            return Set(view, "content", Child<RectTransform>(view, "Content"), "languagePrefab", row,
                "toggleGroup", Child<ToggleGroup>(view, "Group"), "languageInfos", infos);
        }
    }
}
