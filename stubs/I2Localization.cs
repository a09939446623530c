// Stand-in for the I2 Localization plug-in (the parts src/ does not hold): LocalizationManager reads
// the game's terms file Resources/I2Languages.csv (header `Key,English,Polish`, one term a row,
// RFC-4180 quoting) from the program's folder; the chosen language is kept in PlayerPrefs. A label's
// Localize component keeps its term and sets its text in the current language.
// HindiFixer and RTLFixerTool are plain text helpers for src's RTLFixer (no letter shaping).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    // Implemented by src (I2GlobalParams): answers the value of a {[NAME]} parameter, or null.
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string name);
    }

    // One source of terms: here, the terms file.
    public class LanguageSourceData
    {
        internal readonly List<string> Languages = new List<string>();
        // term -> its text in each language (same order as Languages)
        internal readonly Dictionary<string, string[]> Terms = new Dictionary<string, string[]>();
    }

    public static class LocalizationManager
    {
        const string TermsFile = "Resources/I2Languages.csv";
        const string LanguageKey = "Language";   // the PlayerPrefs key that keeps the chosen language

        static readonly LanguageSourceData source = new LanguageSourceData();
        static bool loaded;
        // "Language: term" for each term asked for that the file lacks.
        public static readonly HashSet<string> MissingTerms = new HashSet<string>();

        public static readonly List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        public static readonly List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        // Loads the terms file (once).
        public static void UpdateSources()
        {
            if (loaded) return;
            loaded = true;
            string path = Path.Combine(AppContext.BaseDirectory, TermsFile);
            if (File.Exists(path))
                Load(File.ReadAllText(path));
            else
                Debug.LogWarning("I2 Localization: terms file not found: " + path);
            Sources.Add(source);
        }

        // The language chosen (kept in PlayerPrefs), else the first language of the file.
        public static string CurrentLanguage
        {
            get
            {
                UpdateSources();
                string saved = PlayerPrefs.GetString(LanguageKey, "");
                if (source.Languages.Contains(saved)) return saved;
                return source.Languages.Count > 0 ? source.Languages[0] : "";
            }
            set
            {
                UpdateSources();
                if (!source.Languages.Contains(value))
                {
                    Debug.LogWarning("I2 Localization: unknown language ignored: " + value);
                    return;
                }
                PlayerPrefs.SetString(LanguageKey, value);
                LocalizeAll();
            }
        }

        // Whether the terms file has a language of that exact name; SetLanguage's flags change nothing here.
        public static bool HasLanguage(string language, params bool[] flags)
        {
            UpdateSources();
            return source.Languages.Contains(language);
        }

        // The terms file's languages; the dropdown's flag changes nothing here.
        public static List<string> GetAllLanguages(bool flag)
        {
            UpdateSources();
            return new List<string>(source.Languages);
        }

        // The term's text in CurrentLanguage; the term itself (and a warning, once) when the file
        // lacks the term or has no text for it in that language.
        public static string GetTranslation(string term)
        {
            if (term == "") return "";
            string language = CurrentLanguage;
            int column = source.Languages.IndexOf(language);
            if (source.Terms.TryGetValue(term, out string[] texts) && column >= 0 && texts[column] != "")
                return texts[column];
            if (MissingTerms.Add(language + ": " + term))
                Debug.LogWarning("I2 Localization: no " + language + " text for term: " + term);
            return term;
        }

        // Sets every active label again in the current language; each call does, forced or not.
        public static void LocalizeAll(bool force = false)
        {
            foreach (Localize label in Engine.FindObjectsOfType<Localize>())
                label.OnLocalize();
        }

        // Replaces each {[NAME]} with the first non-null GetParameterValue(NAME) of ParamManagers;
        // a parameter that no manager answers is left as it is.
        public static void ApplyLocalizationParams(ref string translation)
        {
            int start = 0;
            while (true)
            {
                int open = translation.IndexOf("{[", start, StringComparison.Ordinal);
                if (open < 0) return;
                int close = translation.IndexOf("]}", open + 2, StringComparison.Ordinal);
                if (close < 0) return;
                string name = translation.Substring(open + 2, close - open - 2);
                string value = null;
                for (int i = 0; i < ParamManagers.Count && value == null; i++)
                    value = ParamManagers[i].GetParameterValue(name);
                if (value == null)
                {
                    start = close + 2;
                    continue;
                }
                translation = translation.Substring(0, open) + value + translation.Substring(close + 2);
                start = open + value.Length;
            }
        }

        static void Load(string text)
        {
            List<List<string>> rows = ReadCsv(text);
            if (rows.Count == 0) return;
            for (int i = 1; i < rows[0].Count; i++)
                source.Languages.Add(rows[0][i]);
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row[0] == "" || source.Terms.ContainsKey(row[0])) continue;
                string[] texts = new string[source.Languages.Count];
                for (int i = 0; i < texts.Length; i++)
                    texts[i] = i + 1 < row.Count ? row[i + 1] : "";
                source.Terms.Add(row[0], texts);
            }
        }

        // RFC 4180: fields separated by commas, rows by CRLF or LF; a field in double quotes may
        // hold commas, line breaks and doubled quotes.
        static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"' && field.Length == 0) quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    // A label's term: its text is the term's text in the current language, parameters applied, set
    // when it is enabled and by LocalizeAll.
    public class Localize : MonoBehaviour
    {
        public string Term;

        void OnEnable()
        {
            OnLocalize();
        }

        internal void OnLocalize()
        {
            string text = LocalizationManager.GetTranslation(Term);
            LocalizationManager.ApplyLocalizationParams(ref text);
            GetComponent<TMP_Text>().text = text;
        }
    }

    // I2's Devanagari reordering is not rebuilt: the text is returned as it is.
    public static class HindiFixer
    {
        public static string Fix(string text)
        {
            return text;
        }
    }

    // Puts one line of right-to-left text into display order (no Arabic letter shaping).
    public static class RTLFixerTool
    {
        public static bool showTashkeel;
        public static bool useHinduNumbers;

        // Reverses the line; a number (digits, with '.' or ',' between digits) keeps its own
        // left-to-right order, and a combining mark stays after its letter. ASCII digits become Arabic-Indic ones (U+0660..U+0669) when
        // useHinduNumbers; Arabic diacritics (U+064B..U+065F, U+0670) are dropped unless showTashkeel.
        public static string FixLine(string str)
        {
            var chars = new StringBuilder();
            foreach (char c in str)
            {
                if (!showTashkeel && ((c >= '\u064B' && c <= '\u065F') || c == '\u0670')) continue;
                if (useHinduNumbers && c >= '0' && c <= '9') chars.Append((char)('\u0660' + (c - '0')));
                else chars.Append(c);
            }

            var result = new StringBuilder(chars.Length);
            int end = chars.Length;   // chars[..end] is still to be placed
            while (end > 0)
            {
                int start = end - 1;
                if (IsDigit(chars[start]))
                {
                    while (start > 0 && (IsDigit(chars[start - 1])
                        || (start > 1 && (chars[start - 1] == '.' || chars[start - 1] == ',') && IsDigit(chars[start - 2]))))
                        start--;
                }
                else
                {
                    while (start > 0 && char.GetUnicodeCategory(chars[start]) == UnicodeCategory.NonSpacingMark)
                        start--;   // a mark stays after its letter
                }
                result.Append(chars.ToString(start, end - start));
                end = start;
            }
            return result.ToString();
        }

        static bool IsDigit(char c)
        {
            return (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669');
        }
    }
}

namespace I2.Loc.Example
{
    // src only imports this namespace (SoundController.cs); the type just makes it exist.
    internal static class NamespaceMarker
    {
    }
}
