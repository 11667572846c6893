// Part of the I2 Localization stand-in (no I2 counterpart): splits CSV text into rows of fields for
// LanguageSourceData.Import_CSV. Quoted fields may hold the separator, line breaks and doubled quotes
// ("" stands for one "). Rows end at \n, \r\n or \r outside quotes; blank rows are dropped.
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    internal static class I2CsvReader
    {
        internal static List<List<string>> Read(string text, char separator)
        {
            var rows = new List<List<string>>();
            if (string.IsNullOrEmpty(text))
            {
                return rows;
            }

            var row = new List<string>();
            var field = new StringBuilder();
            bool inQuotes = false;
            bool fieldStarted = false;
            int i = 0;
            if (text[0] == '\uFEFF')
            {
                i = 1;
            }

            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }

                    continue;
                }

                if (c == '"' && !fieldStarted)
                {
                    inQuotes = true;
                    fieldStarted = true;
                }
                else if (c == separator)
                {
                    row.Add(field.ToString());
                    field.Clear();
                    fieldStarted = false;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }

                    row.Add(field.ToString());
                    field.Clear();
                    fieldStarted = false;
                    AddRow(rows, row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(c);
                    fieldStarted = true;
                }
            }

            if (fieldStarted || row.Count > 0)
            {
                row.Add(field.ToString());
                AddRow(rows, row);
            }

            return rows;
        }

        /// <summary>
        /// A row counts as blank when every field is empty, so a line of only separators such as
        /// ",,," is dropped as well.
        /// </summary>
        private static void AddRow(List<List<string>> rows, List<string> row)
        {
            foreach (var value in row)
            {
                if (value.Length > 0)
                {
                    rows.Add(row);
                    return;
                }
            }
        }
    }
}
