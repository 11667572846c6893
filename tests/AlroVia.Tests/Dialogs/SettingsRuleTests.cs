using System.Linq;
using AlroVia.RoadTrip.Player;
using Xunit;
using static AlroVia.RoadTrip.Player.PlayerSettings;

namespace AlroVia.Tests.Dialogs
{
    /// <summary>The rules the settings dialogs rest on: the volume scale and what each difficulty allows.</summary>
    public class SettingsRuleTests : EngineTest
    {
        /// <summary>
        /// In order of rising difficulty; the expected arrays below follow this order.
        /// </summary>
        private static readonly Difficulty[] Levels = { Difficulty.Easy, Difficulty.Relaxed, Difficulty.Timed, Difficulty.Hard };

        private static PlayerSettings Defaults()
        {
            // Defaults come from LoadFromDefault, not from any profile on disk.
            var settings = CreateNew();
            settings.LoadFromDefault();
            return settings;
        }

        [Fact]
        public void VolumeMapsOntoTheMixerDecibelsDownToMinVolumeAtAThousandth()
        {
            var settings = Defaults();
            // The three points fit 26.667 dB per tenfold drop: 0.1 is one drop, 0.001 three,
            // giving -80.
            Assert.Equal(0f, settings.ConvertToDb(1f), 3);
            Assert.Equal(-26.667f, settings.ConvertToDb(0.1f), 3);
            Assert.Equal(-80f, settings.ConvertToDb(0.001f), 3);
        }

        [Fact]
        public void HintsNarrowAsTheDifficultyRises()
        {
            var settings = Defaults();
            // Select is lazy, so each level is set and read in turn while Assert.Equal enumerates;
            // one shared settings object is enough.
            var rules = Levels.Select(level =>
            {
                settings.CurrentDifficulty = level;
                return (settings.CurrentHintMode, settings.IsHintAvailable, settings.IsSuperHintAvailable);
            });
            // Only Easy has the super hint; Hard has no hint at all.
            Assert.Equal(new[]
            {
                (HintMode.Unlimited, true, true), (HintMode.Unlimited, true, false),
                (HintMode.OnePerLevel, true, false), (HintMode.None, false, false)
            }, rules);
        }

        [Fact]
        public void OnlyEasyIsUntimedAndOnlyRelaxedIsRelaxed()
        {
            var settings = Defaults();
            var modes = Levels.Select(level =>
            {
                settings.CurrentDifficulty = level;
                return settings.CurrentTimeMode;
            });
            Assert.Equal(new[] { TimeMode.None, TimeMode.Relaxed, TimeMode.Timed, TimeMode.Timed }, modes);
        }
    }
}
