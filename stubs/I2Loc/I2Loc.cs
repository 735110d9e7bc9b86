// Stand-in for I2 Localization (I2.Loc): the terms come from the game's Resources/I2Languages.csv (first column the
// term, one column per language code), loaded on first use; the current language starts at the first column.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>
        /// Only these two codes have display names here; any other code serves as its own name,
        /// while I2 Localization keeps a name for every language in its source.
        /// </summary>
        static readonly Dictionary<string, string> languageNames = new Dictionary<string, string> { ["en-US"] = "English", ["zh-CN"] = "Chinese (Simplified)" };
        static string[] codes;
        static Dictionary<string, string[]> terms;
        static string code;

        public static event Action OnLocalizeEvent;

        static LocalizationManager() => PlayerLoop.OnReset += () => { terms = null; code = null; };

        static void Load()
        {
            if (terms != null) return;
            var rows = LocalizationReader.ReadCSV(Resources.Load<TextAsset>("I2Languages").text);
            codes = rows[0].Skip(1).ToArray();
            terms = rows.Skip(1).ToDictionary(r => r[0], r => r.Skip(1).ToArray());
            code = codes[0];
        }

        static string NameOf(string c) => languageNames.TryGetValue(c, out var n) ? n : c;

        public static string CurrentLanguageCode
        {
            get { Load(); return code; }
            set { Load(); if (code != value && codes.Contains(value)) { code = value; OnLocalizeEvent?.Invoke(); } }
        }

        public static string CurrentLanguage
        {
            get => NameOf(CurrentLanguageCode);
            set { Load(); var c = codes.FirstOrDefault(x => NameOf(x) == value); if (c != null) CurrentLanguageCode = c; }
        }

        public static CultureInfo CurrentCulture => CultureInfo.GetCultureInfo(CurrentLanguageCode);

        /// <summary>
        /// Initialize and SkipDisabled are not read: the terms are always loaded, and no language
        /// counts as disabled.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            Load();
            string Base(string n) => AllowDiscartingRegion && n.IndexOf(" (") > 0 ? n.Substring(0, n.IndexOf(" (")) : n;
            return codes.Any(c => NameOf(c) == Language || Base(NameOf(c)) == Base(Language));
        }

        public static string GetTranslation(string Term)
        {
            Load();
            int i = Array.IndexOf(codes, CurrentLanguageCode);
            return Term != null && terms.TryGetValue(Term, out var row) && i < row.Length ? row[i] : null;
        }
    }

    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;
        public static implicit operator string(LocalizedString s) => s.ToString();
        public static implicit operator LocalizedString(string term) => new LocalizedString { mTerm = term };
        public override string ToString() => LocalizationManager.GetTranslation(mTerm);
    }

    public static class LocalizationReader
    {
        public static List<string[]> ReadCSV(string Text, char Separator = ',')
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false, open = false;
            for (int i = 0; i < Text.Length; i++)
            {
                char c = Text[i];
                open = true;
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < Text.Length && Text[i + 1] == '"') cell.Append(Text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == Separator) { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < Text.Length && Text[i + 1] == '\n') i++;
                    row.Add(cell.ToString()); cell.Clear();
                    rows.Add(row.ToArray()); row.Clear();
                    open = false;
                }
                else cell.Append(c);
            }
            if (open) { row.Add(cell.ToString()); rows.Add(row.ToArray()); }
            return rows;
        }
    }
}
