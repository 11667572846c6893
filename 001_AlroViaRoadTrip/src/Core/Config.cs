/*
 * Holds startup settings as a ScriptableObject asset whose serialized fields serve as defaults,
 * then overlays them from a config.json in the folder above the data folder. Load populates this
 * same instance through the JsonProperty-mapped properties, with HexColorConverter reading splash
 * colors from hex strings. Afterwards it applies an optional number group separator to a lazily
 * built NumberFormatInfo. App's Awake calls Load and then SetDefaultLanguage, which passes the
 * loaded language code to the localization manager.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using System.IO;
using System.Globalization;

namespace AlroVia.RoadTrip.Core
{
    [CreateAssetMenu(fileName = "Assets/Resources/config", menuName = "AlroVia.RoadTrip/config")]
    public class Config : ScriptableObject
    {
        private static readonly ILogger log = Debug.unityLogger;

        /// <summary>
        /// Cache behind NumberFormatInfo, built once from languageCode on first access.
        /// </summary>
        NumberFormatInfo numberFormatInfo;

        [SerializeField]
        private string languageCode;
        [SerializeField]
        private List<string> supportedLanguages;
        [SerializeField]
        private List<SplashInfo> splashScreens;
        [SerializeField]
        private string numberGroupSeparator;

        /// <summary>
        /// Built on first use from languageCode with user overrides off, so operating-system
        /// regional settings do not alter it, and later changes to languageCode do not rebuild it.
        /// With "de-DE" and separator " ", 1234 formatted as N0 gives "1 234".
        /// </summary>
        [JsonIgnore]
        public NumberFormatInfo NumberFormatInfo
        {
            get
            {
                if (numberFormatInfo == null)
                {
                    var culture = new CultureInfo(languageCode, false);
                    numberFormatInfo = culture.NumberFormat;
                }
                return numberFormatInfo;
            }
        }

        /// <summary>
        /// Optional; when it is non-empty after loading, it replaces the culture's group separator.
        /// </summary>
        [JsonProperty("numberGroupSeparator")]
        public string NumberGroupSeparator
        {
            get { return numberGroupSeparator; }
            set { numberGroupSeparator = value; }
        }

        [JsonProperty("defaultLanguageCode")]
        public string LanguageCode {
            get { return languageCode; }
            set { languageCode = value; }
        }

        /// <summary>
        /// Getter only: Json.NET fills the existing list by adding items to it, which is why
        /// LoadFromJson clears the list first.
        /// </summary>
        [JsonProperty("splashScreens")]
        public List<SplashInfo> SplashInfos {
            get { return splashScreens; }
        }

        [JsonProperty("supportedLanguageCodes")]
        public List<string> SupportedLanguages
        {
            get { return supportedLanguages; }
        }

        public void Load()
        {
            LoadFromJson(GetFileName());
        }

        public void SetDefaultLanguage()
        {
            SetLanguage(languageCode);
        }

        /// <summary>
        /// Null or empty codes are ignored, so the current language stays as it is.
        /// </summary>
        public void SetLanguage(string suggestedLanguageCode)
        {
            if (!string.IsNullOrEmpty(suggestedLanguageCode))
            {
                LocalizationManager.CurrentLanguageCode = suggestedLanguageCode;
                log.LogFormat(LogType.Log, "region '{0}' regionCode '{1}' languageCode '{2}' suggested languageCode '{3}'", LocalizationManager.CurrentRegion, LocalizationManager.CurrentRegionCode, LocalizationManager.CurrentLanguageCode, suggestedLanguageCode);
            }
        }

        /// <summary>
        /// When the file is missing, the asset's serialized values stay as they are, but the
        /// separator step below still runs.
        /// </summary>
        private void LoadFromJson(string fileName)
        {
            var exists = File.Exists(fileName);
            log.LogFormat(LogType.Log, "configFileName {0} exists {1}", fileName, exists);
            if (exists)
            {
                // Cleared only when a file exists, so a file that omits splashScreens or
                // supportedLanguageCodes leaves these lists empty rather than at the asset
                // defaults.
                splashScreens.Clear();
                supportedLanguages.Clear();
                using (StreamReader file = new StreamReader(fileName))
                using (JsonTextReader reader = new JsonTextReader(file))
                {
                    // NullValueHandling.Ignore keeps a JSON null from overwriting the asset's
                    // value, and TypeNameHandling.None disregards any type names in the file.
                    JsonSerializer serializer = new JsonSerializer
                    {
                        TypeNameHandling = TypeNameHandling.None,
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore
                    };
                    serializer.Error += (sender, args) =>
                    {
                        // Json.NET raises the same error once for each enclosing object as it
                        // bubbles up; comparing with OriginalObject logs it only at the level
                        // where it arose.
                        if (args.CurrentObject == args.ErrorContext.OriginalObject)
                        {
                            log.LogFormat(LogType.Warning, "{0}", args.ErrorContext.Error.Message);
                        }
                    };
                    // Writes into this asset instance instead of creating a new Config, so
                    // existing references to it see the loaded values.
                    serializer.Populate(reader, this);
                }
            }

            // Applied after Populate, so a separator from the file takes precedence; a first
            // access here builds NumberFormatInfo from the loaded languageCode.
            if (!string.IsNullOrEmpty(numberGroupSeparator))
            {
                NumberFormatInfo.NumberGroupSeparator = numberGroupSeparator;
            }
        }

        private string GetFileName()
        {
            return Path.Combine(GetPath(), "config.json");
        }

        public string GetPath()
        {
            // Parent of Application.dataPath; in the editor, dataPath is the project's Assets
            // folder, so this is the project folder.
            return Directory.GetParent(Application.dataPath).FullName;
        }

        /// <summary>
        /// Serializable so Unity stores the asset's splash list; Json.NET reads the same data
        /// through the JsonProperty properties.
        /// </summary>
        [Serializable]
        public class SplashInfo
        {
            [SerializeField]
            Color backgroundColor;
            [SerializeField]
            string imagePath;
            [SerializeField]
            float duration;

            [JsonProperty("backgroundColor")]
            [JsonConverter(typeof(HexColorConverter))]
            public Color BackgroundColor {
                get { return backgroundColor; }
                set { backgroundColor = value; }
            }

            [JsonProperty("imagePath")]
            public string ImagePath {
                get { return imagePath; }
                set { imagePath = value; }
            }

            [JsonProperty("duration")]
            public float Duration {
                get { return duration; }
                set { duration = value; }
            }
        }

        public class HexColorConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Writes RRGGBBAA with a leading #, so opaque red becomes "#FF0000FF".
                writer.WriteValue("#" + ColorUtility.ToHtmlStringRGBA((Color)value));
            }

            /// <summary>
            /// A value that is not a parseable string, such as a number or null, yields opaque
            /// black instead of an error; "#FF0000" reads as red with alpha 1.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var htmlString = reader.Value as string;
                if (htmlString != null && ColorUtility.TryParseHtmlString(htmlString, out var color))
                {
                    return color;
                }
                return Color.black;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Color);
            }
        }
    }
}
