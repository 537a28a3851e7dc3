// Stand-in for I2 Localization's LocalizationManager (I2.Loc): the current language and the
// game's terms, read once from the localization CSV shipped beside the game (Localization.csv in
// the output folder). Its header is "Key" and then one language code a column; each row is a term
// and its text in those languages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<string> languageCodes;
        private static Dictionary<string, List<string>> terms;
        private static string currentLanguageCode;

        public static string CurrentLanguageCode
        {
            get
            {
                Load();
                return currentLanguageCode ?? languageCodes[0];
            }
            set
            {
                currentLanguageCode = value;
            }
        }

        /// <summary>
        /// The term's text in the current language, else in the first language; null for an
        /// unknown term.
        /// </summary>
        internal static string GetTranslation(string term)
        {
            Load();
            List<string> texts;
            if (!terms.TryGetValue(term, out texts))
            {
                return null;
            }
            int column = languageCodes.IndexOf(CurrentLanguageCode);
            if (column >= 0 && column < texts.Count && texts[column] != string.Empty)
            {
                return texts[column];
            }
            return texts[0];
        }

        private static void Load()
        {
            if (terms != null)
            {
                return;
            }
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.csv"));
            List<string> header = SplitCsvLine(lines[0]);
            languageCodes = header.GetRange(1, header.Count - 1);
            terms = new Dictionary<string, List<string>>();
            for (int i = 1; i < lines.Length; i++)
            {
                List<string> fields = SplitCsvLine(lines[i]);
                terms[fields[0]] = fields.GetRange(1, fields.Count - 1);
            }
        }

        /// <summary>
        /// Splits one CSV line: a field in double quotes may hold commas, and "" in it is one quote.
        /// </summary>
        private static List<string> SplitCsvLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
