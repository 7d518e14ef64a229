// Replacement for the I2 Localization plug-in's LocalizationManager: the members that the game's
// scripts call, reading the terms from Resources/I2Languages.tsv beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    /// <summary>
    /// One terms file: its languages and, for each term, its text in each of them.
    /// </summary>
    public class LanguageSourceData
    {
        public List<string> languages = new List<string>();
        public Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
    }

    public static class LocalizationManager
    {
        private static readonly string[] rightToLeftLanguages = { "Arabic", "Hebrew", "Persian", "Urdu" };
        private static List<LanguageSourceData> sources;
        private static string currentLanguage;

        public static List<LanguageSourceData> Sources
        {
            get
            {
                if (sources == null)
                {
                    sources = new List<LanguageSourceData>();
                    UpdateSources();
                }
                return sources;
            }
        }

        /// <summary>
        /// Tab-separated: a header of Key and one column a language, then one term a row.
        /// </summary>
        public static void UpdateSources()
        {
            Sources.Clear();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.tsv");
            if (!File.Exists(path))
                return;
            string[] lines = File.ReadAllLines(path);
            var source = new LanguageSourceData();
            source.languages.AddRange(lines[0].Split('\t').Skip(1));
            foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
            {
                string[] cells = line.Split('\t');
                source.terms[cells[0]] = cells.Skip(1).ToArray();
            }
            sources.Add(source);
        }

        /// <summary>
        /// Starts at the first language; a name that no source has leaves it as it was.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null)
                    currentLanguage = GetAllLanguages().FirstOrDefault();
                return currentLanguage;
            }
            set
            {
                if (HasLanguage(value))
                    currentLanguage = value;
            }
        }

        public static bool IsRight2Left
        {
            get { return rightToLeftLanguages.Contains(CurrentLanguage); }
        }

        public static bool HasLanguage(string language)
        {
            return GetAllLanguages().Contains(language);
        }

        public static List<string> GetAllLanguages(bool skipDisabled = true)
        {
            return Sources.SelectMany(s => s.languages).Distinct().ToList();
        }

        /// <summary>
        /// The term's text in the current language, or null for an unknown term.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            string language = CurrentLanguage;
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.languages.IndexOf(language);
                if (index >= 0 && source.terms.TryGetValue(Term, out string[] texts) && index < texts.Length)
                    return texts[index];
            }
            return null;
        }
    }
}
