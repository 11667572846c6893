// Stand-in for I2.Loc.LanguageSourceData (I2 Localization): one set of languages and terms with a
// translation per language. Filled from the CSV layout I2 exports: a header row
// "Key,Type,Desc,<language>…" where each language column is "Name [code]" or just "Name"
// (then the language has no code), then one row per term.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        internal sealed class LanguageData
        {
            public string Name;
            public string Code;
        }

        internal sealed class TermData
        {
            public readonly List<string> Translations = new List<string>();

            public string GetTranslation(int languageIndex)
            {
                return languageIndex < Translations.Count ? Translations[languageIndex] : null;
            }

            public void SetTranslation(int languageIndex, string translation)
            {
                while (Translations.Count <= languageIndex)
                {
                    Translations.Add(null);
                }

                Translations[languageIndex] = translation;
            }
        }

        /// <summary>
        /// Languages and terms are private here and are reached only through this class's methods,
        /// whereas I2's LanguageSourceData exposes them as public lists (mLanguages, mTerms).
        /// </summary>
        private readonly List<LanguageData> languages = new List<LanguageData>();
        private readonly Dictionary<string, TermData> terms = new Dictionary<string, TermData>(StringComparer.Ordinal);

        internal IReadOnlyList<LanguageData> Languages
        {
            get { return languages; }
        }

        /// <summary>
        /// Imports the CSV text; returns an error message, or an empty string when it was imported.
        /// A non-empty category is put in front of every key as "Category/Key".
        /// </summary>
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            var rows = I2CsvReader.Read(CSVstring, Separator);
            if (rows.Count == 0)
            {
                return "Empty CSV: no header row";
            }

            var header = rows[0];
            int firstLanguageColumn = 1;
            // Type and Desc columns are looked up only so that the language columns can start
            // after them; their cells are never read here, whereas I2's own import stores a term
            // type and a description with each term.
            int typeColumn = -1;
            int descColumn = -1;
            while (firstLanguageColumn < header.Count)
            {
                string name = header[firstLanguageColumn].Trim();
                if (typeColumn < 0 && string.Equals(name, "Type", StringComparison.OrdinalIgnoreCase))
                {
                    typeColumn = firstLanguageColumn;
                }
                else if (descColumn < 0 && string.Equals(name, "Desc", StringComparison.OrdinalIgnoreCase))
                {
                    descColumn = firstLanguageColumn;
                }
                else
                {
                    break;
                }

                firstLanguageColumn++;
            }

            if (UpdateMode == eSpreadsheetUpdateMode.Replace)
            {
                languages.Clear();
                terms.Clear();
            }

            // Language index in this source for each CSV column (-1: not a language column).
            var columnLanguage = new int[header.Count];
            for (int column = 0; column < header.Count; column++)
            {
                columnLanguage[column] = -1;
                if (column < firstLanguageColumn)
                {
                    continue;
                }

                string name;
                string code;
                if (!ParseLanguageHeader(header[column], out name, out code))
                {
                    continue;
                }

                int index = IndexOfLanguage(name, code);
                if (index < 0)
                {
                    languages.Add(new LanguageData { Name = name, Code = code });
                    index = languages.Count - 1;
                }

                columnLanguage[column] = index;
            }

            string prefix = string.IsNullOrEmpty(Category) ? string.Empty : Category + "/";
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                string key = row[0].Trim();
                if (key.Length == 0)
                {
                    continue;
                }

                key = prefix + key;
                TermData term;
                bool exists = terms.TryGetValue(key, out term);
                if (exists && UpdateMode == eSpreadsheetUpdateMode.AddNewTerms)
                {
                    continue;
                }

                if (!exists)
                {
                    term = new TermData();
                    terms[key] = term;
                }

                for (int column = firstLanguageColumn; column < row.Count && column < header.Count; column++)
                {
                    int languageIndex = columnLanguage[column];
                    if (languageIndex < 0)
                    {
                        continue;
                    }

                    // An empty cell is no translation; when merging it keeps the one the term had.
                    string value = row[column];
                    if (value.Length > 0 || !exists)
                    {
                        term.SetTranslation(languageIndex, value.Length > 0 ? value : null);
                    }
                }
            }

            return string.Empty;
        }

        internal string GetTranslation(string term, int languageIndex)
        {
            if (languageIndex < 0 || string.IsNullOrEmpty(term))
            {
                return null;
            }

            TermData data;
            if (!terms.TryGetValue(term, out data))
            {
                return null;
            }

            string translation = data.GetTranslation(languageIndex);
            return string.IsNullOrEmpty(translation) ? null : translation;
        }

        // Finds a language by code when a code is given and known, else by name.
        internal int IndexOfLanguage(string name, string code)
        {
            int index = string.IsNullOrEmpty(code) ? -1 : IndexOfLanguageCode(code);
            if (index < 0 && !string.IsNullOrEmpty(name))
            {
                index = IndexOfLanguageName(name);
            }

            return index;
        }

        internal int IndexOfLanguageName(string name)
        {
            for (int i = 0; i < languages.Count; i++)
            {
                if (string.Equals(languages[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        internal int IndexOfLanguageCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return -1;
            }

            for (int i = 0; i < languages.Count; i++)
            {
                if (string.Equals(languages[i].Code, code, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        // "English [en]" -> English / en; "English" -> English / "" ; blank -> not a language.
        private static bool ParseLanguageHeader(string header, out string name, out string code)
        {
            string text = header.Trim();
            name = text;
            code = string.Empty;
            if (text.Length == 0)
            {
                return false;
            }

            int open = text.LastIndexOf('[');
            if (open > 0 && text.EndsWith("]", StringComparison.Ordinal))
            {
                name = text.Substring(0, open).Trim();
                code = text.Substring(open + 1, text.Length - open - 2).Trim();
            }

            return name.Length > 0;
        }
    }
}
