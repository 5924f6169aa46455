// Stand-in for I2 Localization: the terms come from Resources/I2Languages.csv beside the program,
// a header "Key,LANGUAGE,..." and a line "term,text,..." a term (no commas inside texts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string mCurrentLanguage;
        static string[] languages;
        static Dictionary<string, string[]> terms;

        /// <summary>The first language of the terms file until one is set.</summary>
        public static string CurrentLanguage
        {
            get { return mCurrentLanguage ?? Languages()[0]; }
            set { mCurrentLanguage = value; }
        }

        internal static string[] Languages()
        {
            if (languages == null)
            {
                var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
                languages = lines[0].Split(',').Skip(1).ToArray();
                terms = lines.Skip(1).Where(l => l.Length > 0).Select(l => l.Split(',')).ToDictionary(f => f[0], f => f.Skip(1).ToArray());
            }
            return languages;
        }

        internal static string Translate(string term)
        {
            int column = Array.IndexOf(Languages(), CurrentLanguage);
            return column >= 0 && terms.TryGetValue(term, out var texts) && column < texts.Length ? texts[column] : null;
        }
    }

    public static class ScriptLocalization
    {
        /// <summary>The term's text in the current language, or null when there is none.</summary>
        public static string Get(string term) { return LocalizationManager.Translate(term); }
    }
}
