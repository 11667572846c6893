/*
 * Stores the player's options as a ScriptableObject and saves them as pretty-printed JSON named
 * player_settings.json in a given profile folder. Difficulty drives the derived rules: which hint
 * and time modes apply and whether hints or super hints are offered. Starting values come either
 * from NewSettings, which reads the platform, screen and quality level, or from LoadFromDefault,
 * which copies the player_settings asset from Resources into this instance. Loading overwrites
 * only the fields present in the file, so any others keep their current values.
 */
using System.IO;
using UnityEngine;

namespace AlroVia.RoadTrip.Player
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/PlayerSettings", fileName = "Assets/Resources/player_settings")]
    public class PlayerSettings : ScriptableObject
    {
        public enum Difficulty
        {
            Easy,
            Relaxed,
            Timed,
            Hard,
            /// <summary>
            /// The aliases share underlying values, so Tourist equals Easy and a stored 0 reads
            /// back as either name.
            /// </summary>
            Tourist = Easy,
            Traveler = Relaxed,
            Explorer = Timed,
            Adventurer = Hard
        }

        public enum HintMode
        {
            None,
            OnePerLevel,
            Unlimited
        }

        public enum TimeMode
        {
            None,
            Relaxed,
            Timed
        }

        private static readonly ILogger log = Debug.unityLogger;

        [SerializeField] private string languageCode;
        [SerializeField] private Difficulty difficulty;
        [SerializeField] private int graphicsQuality;
        [SerializeField] private bool isFullScreen;
        [SerializeField] private bool isPinchZoomEnabled;
        [SerializeField] private bool isMusicMuted;
        [SerializeField] private bool isSfxMuted;
        [SerializeField] [Range(-80f, 20f)] private float maxVolume;
        /// <summary>
        /// Decibel floor that ConvertToDb maps a linear volume of 0.001 to.
        /// </summary>
        [SerializeField] [Range(-80f, 20f)] private float minVolume;
        /// <summary>
        /// Linear volumes from 0 to 1, which ConvertToDb turns into decibels.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float musicVolume;
        [SerializeField] [Range(0f, 1f)] private float sfxVolume;
        /// <summary>
        /// Each setter returns early on an equal value; float Equals is exact, so any difference,
        /// however small, is stored.
        /// </summary>
        public float SfxVolume
        {
            get => sfxVolume;
            set
            {
                if (sfxVolume.Equals(value))
                {
                    return;
                }

                sfxVolume = value;
            }
        }
        public float MusicVolume
        {
            get => musicVolume;
            set
            {
                if (musicVolume.Equals(value))
                {
                    return;
                }

                musicVolume = value;
            }
        }
        public bool IsPinchZoomEnabled
        {
            get => isPinchZoomEnabled;
            set
            {
                if (isPinchZoomEnabled.Equals(value))
                {
                    return;
                }

                isPinchZoomEnabled = value;
            }
        }
        public bool IsFullScreen
        {
            get => isFullScreen;
            set
            {
                if (isFullScreen.Equals(value))
                {
                    return;
                }

                isFullScreen = value;
            }
        }
        public int GraphicsQuality
        {
            get => graphicsQuality;
            set
            {
                if (graphicsQuality.Equals(value))
                {
                    return;
                }

                graphicsQuality = value;
            }
        }
        public Difficulty CurrentDifficulty
        {
            get => difficulty;
            set
            {
                if (difficulty.Equals(value))
                {
                    return;
                }

                difficulty = value;
            }
        }
        public bool IsMusicMuted
        {
            get => isMusicMuted;
            set
            {
                if (isMusicMuted.Equals(value))
                {
                    return;
                }

                isMusicMuted = value;
            }
        }
        public bool IsSfxMuted
        {
            get => isSfxMuted;
            set
            {
                if (isSfxMuted.Equals(value))
                {
                    return;
                }

                isSfxMuted = value;
            }
        }
        public string LanguageCode
        {
            get => languageCode;
            set
            {
                // The static string.Equals accepts null on either side, so setting to or from null
                // does not throw here.
                if (string.Equals(languageCode, value))
                {
                    return;
                }

                languageCode = value;
            }
        }
        public TimeMode CurrentTimeMode => GetTimeMode();
        public HintMode CurrentHintMode => GetHintMode();
        /// <summary>
        /// Hints are offered on every difficulty except Hard; super hints are offered only on Easy,
        /// also named Tourist.
        /// </summary>
        public bool IsHintAvailable => CurrentDifficulty != Difficulty.Hard;
        public bool IsSuperHintAvailable => CurrentDifficulty == Difficulty.Easy;

        /// <summary>
        /// Timed gets one hint per level, Hard gets none, and Easy and Relaxed get unlimited hints.
        /// </summary>
        private HintMode GetHintMode()
        {
            if (CurrentDifficulty == Difficulty.Timed)
            {
                return HintMode.OnePerLevel;
            }

            if (CurrentDifficulty == Difficulty.Hard)
            {
                return HintMode.None;
            }

            return HintMode.Unlimited;
        }

        /// <summary>
        /// Easy has no timer, Relaxed has its own relaxed mode, and both Timed and Hard are timed.
        /// </summary>
        private TimeMode GetTimeMode()
        {
            if (CurrentDifficulty == Difficulty.Easy)
            {
                return TimeMode.None;
            }

            if (CurrentDifficulty == Difficulty.Relaxed)
            {
                return TimeMode.Relaxed;
            }

            return TimeMode.Timed;
        }

        /// <summary>
        /// Scales the natural log so that a linear 0.001 maps to minVolume and 1 maps to 0 dB. With
        /// minVolume at -80 the factor is about 11.58, so 0.5 gives about -8.0 dB; a value of 0
        /// gives negative infinity.
        /// </summary>
        public float ConvertToDb(float value)
        {
            // DB = 20 * log10 (VO) ref https://docs.unity3d.com/Manual/AudioMixerNumbers.html
            var logToDbConversion = minVolume / Mathf.Log(0.001f);

            return Mathf.Log(value) * logToDbConversion;
        }

        /// <summary>
        /// Sets only pinch zoom, difficulty (Relaxed), full screen and quality from the current
        /// device state; audio, mute and language fields are left as they are.
        /// </summary>
        public void NewSettings()
        {
            isPinchZoomEnabled = Application.isMobilePlatform;
            difficulty = Difficulty.Relaxed;
            isFullScreen = Screen.fullScreen;
            graphicsQuality = QualitySettings.GetQualityLevel();
        }

        /// <summary>
        /// Does nothing when the file is missing, so the current values stay in place.
        /// </summary>
        public void Load(string profilePath)
        {
            var fileName = GetFileName(profilePath);
            if (File.Exists(fileName))
            {
                LoadFromJson(fileName);
            }
        }

        public void Save(string profilePath)
        {
            SaveToJson(GetFileName(profilePath));
        }

        /// <summary>
        /// Copies the Resources asset's serialized fields into this instance through a JSON round
        /// trip, so callers keep their reference while taking on the asset's values.
        /// </summary>
        public void LoadFromDefault()
        {
            var settings = Resources.Load<PlayerSettings>("player_settings");
            var json = JsonUtility.ToJson(settings, true);

            JsonUtility.FromJsonOverwrite(json, this);
        }

        /// <summary>
        /// The new instance has default field values, not the asset's; LoadFromDefault or Load
        /// fills it.
        /// </summary>
        public static PlayerSettings CreateNew()
        {
            return CreateInstance<PlayerSettings>();
        }

        private string GetFileName(string profilePath)
        {
            return Path.Combine(profilePath, "player_settings.json");
        }

        private void LoadFromJson(string fileName)
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(fileName), this);
        }

        /// <summary>
        /// Write failures are logged as warnings and not rethrown, so they do not reach Save's
        /// caller.
        /// </summary>
        private void SaveToJson(string fileName)
        {
            log.LogFormat(LogType.Log, "saving player settings... {0}", fileName);

            try
            {
                File.WriteAllText(fileName, JsonUtility.ToJson(this, true));
            }
            catch (System.Exception exception)
            {
                log.LogFormat(LogType.Warning, exception.Message);
            }
        }
    }
}
