// Stand-in for I2.Loc.LocalizationManager (I2 Localization): the language sources, the current
// language, term lookup with {[NAME]} parameters, and refreshing the live Localize components.
// Behaviour of this stand-in:
// - Sources[0] is the built-in source: when the sources are first used (after start or a reset) it is
//   imported from the Resources text asset "I2Languages" (a CSV, as I2 registers its I2Languages
//   resource), or left empty when there is none. Imports over it (App's localization.csv) come after.
// - Setting CurrentLanguageCode selects a language some source has; an unknown one is ignored. While
//   no source has any language yet, the value is kept as asked and matched against the languages once
//   they are imported.
// - Before any language was set, the current language is the first language of the sources.
// - GetTranslation returns the current language's text of the term from the first source that has
//   one, or null: no text is made up and no other language is used instead. Right-to-left fixing is
//   not done (the RTL arguments are accepted and ignored).
// - With applyParameters, each {[NAME]} is replaced by the value the parameter managers on
//   localParametersRoot give, else by the global ones (RegisterGlobalParameters); a parameter nobody
//   knows is left as written.
// - The static state is cleared by EngineLoop.Reset().
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<LanguageSourceData> sources;
        private static string languageName;
        private static string languageCode;
        private static readonly List<ILocalizationParamsManager> paramManagers = new List<ILocalizationParamsManager>();
        private static readonly List<Localize> liveLocalizes = new List<Localize>();

        static LocalizationManager()
        {
            EngineLoop.Resetting += Clear;
        }

        public static List<LanguageSourceData> Sources
        {
            get { return sources ?? (sources = NewSources()); }
        }

        public static string CurrentLanguage
        {
            get
            {
                string name;
                string code;
                GetCurrent(out name, out code);
                return name;
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                string name;
                string code;
                GetCurrent(out name, out code);
                return code;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (!HasAnyLanguage())
                {
                    SetCurrent(null, value);
                    return;
                }

                foreach (var source in Sources)
                {
                    int index = source.IndexOfLanguageCode(value);
                    if (index >= 0)
                    {
                        SetCurrent(source.Languages[index].Name, source.Languages[index].Code);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The region part of the current language name: "English (Canada)" or "English/Canada" gives
        /// "Canada"; empty when the name has none.
        /// </summary>
        public static string CurrentRegion
        {
            get
            {
                string name = CurrentLanguage;
                int slash = name.IndexOfAny(new[] { '/', '\\' });
                if (slash > 0)
                {
                    return name.Substring(slash + 1).Trim();
                }

                int open = name.IndexOf('(');
                int close = name.LastIndexOf(')');
                if (open > 0 && close > open)
                {
                    return name.Substring(open + 1, close - open - 1).Trim();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The region part of the current language code: "en-CA" or "en_CA" gives "CA"; empty when the
        /// code has none.
        /// </summary>
        public static string CurrentRegionCode
        {
            get
            {
                string code = CurrentLanguageCode;
                int dash = code.IndexOfAny(new[] { '-', '_' });
                return dash > 0 ? code.Substring(dash + 1) : string.Empty;
            }
        }

        internal static List<ILocalizationParamsManager> ParamManagers
        {
            get { return paramManagers; }
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            if (string.IsNullOrEmpty(Term))
            {
                return null;
            }

            string name;
            string code;
            if (overrideLanguage != null)
            {
                name = overrideLanguage;
                code = overrideLanguage;
            }
            else
            {
                GetCurrent(out name, out code);
            }

            foreach (var source in Sources)
            {
                string translation = source.GetTranslation(Term, source.IndexOfLanguage(name, code));
                if (translation != null)
                {
                    return applyParameters ? ApplyLocalizationParams(translation, localParametersRoot) : translation;
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes every enabled Localize component (inactive ones refresh when they are enabled).
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in liveLocalizes.ToArray())
            {
                if (localize != null)
                {
                    localize.OnLocalize(Force);
                }
            }
        }

        internal static string ApplyLocalizationParams(string translation, GameObject root)
        {
            if (translation == null || translation.IndexOf("{[", StringComparison.Ordinal) < 0)
            {
                return translation;
            }

            var result = new StringBuilder();
            int position = 0;
            while (position < translation.Length)
            {
                int start = translation.IndexOf("{[", position, StringComparison.Ordinal);
                int end = start < 0 ? -1 : translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }

                string parameter = translation.Substring(start + 2, end - start - 2);
                string value = GetParameterValue(parameter, root);
                result.Append(translation, position, start - position);
                result.Append(value ?? translation.Substring(start, end + 2 - start));
                position = end + 2;
            }

            result.Append(translation, position, translation.Length - position);
            return result.ToString();
        }

        internal static void Register(Localize localize)
        {
            if (!liveLocalizes.Contains(localize))
            {
                liveLocalizes.Add(localize);
            }
        }

        internal static void Unregister(Localize localize)
        {
            liveLocalizes.Remove(localize);
        }

        private static string GetParameterValue(string parameter, GameObject root)
        {
            if (root != null)
            {
                foreach (var component in root.GetComponents<MonoBehaviour>())
                {
                    var manager = component as ILocalizationParamsManager;
                    if (manager != null)
                    {
                        string value = manager.GetParameterValue(parameter);
                        if (value != null)
                        {
                            return value;
                        }
                    }
                }
            }

            foreach (var manager in paramManagers.ToArray())
            {
                string value = manager.GetParameterValue(parameter);
                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }

        private static bool HasAnyLanguage()
        {
            foreach (var source in Sources)
            {
                if (source.Languages.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        // The language in effect: the one set (completed from the sources when it was kept before
        // they had languages), else the first language of the sources.
        private static void GetCurrent(out string name, out string code)
        {
            if (languageName != null || languageCode != null)
            {
                foreach (var source in Sources)
                {
                    int index = source.IndexOfLanguage(languageName, languageCode);
                    if (index >= 0)
                    {
                        name = source.Languages[index].Name ?? string.Empty;
                        code = source.Languages[index].Code ?? string.Empty;
                        return;
                    }
                }

                name = languageName ?? string.Empty;
                code = languageCode ?? string.Empty;
                return;
            }

            foreach (var source in Sources)
            {
                if (source.Languages.Count > 0)
                {
                    name = source.Languages[0].Name ?? string.Empty;
                    code = source.Languages[0].Code ?? string.Empty;
                    return;
                }
            }

            name = string.Empty;
            code = string.Empty;
        }

        private static void SetCurrent(string name, string code)
        {
            string oldName;
            string oldCode;
            GetCurrent(out oldName, out oldCode);
            languageName = name;
            languageCode = string.IsNullOrEmpty(code) ? null : code;
            string newName;
            string newCode;
            GetCurrent(out newName, out newCode);
            if (newName != oldName || newCode != oldCode)
            {
                LocalizeAll(true);
            }
        }

        private static List<LanguageSourceData> NewSources()
        {
            var builtIn = new LanguageSourceData();
            var asset = Resources.Load<TextAsset>("I2Languages");
            if (asset != null)
            {
                builtIn.Import_CSV(string.Empty, asset.text);
            }

            return new List<LanguageSourceData> { builtIn };
        }

        private static void Clear()
        {
            sources = null;
            languageName = null;
            languageCode = null;
            paramManagers.Clear();
            liveLocalizes.Clear();
        }
    }
}
