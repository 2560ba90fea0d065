// Stand-in for I2 Localization (I2.Loc.LocalizationManager): the game's texts by term in the current language, read from the
// I2Languages.csv table embedded in the game assembly (Key, then one column per language).
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc {

public static class LocalizationManager {
    private static readonly List<string> languages;
    private static readonly Dictionary<string, List<string>> terms = new Dictionary<string, List<string>>();

    private static string currentLanguage;

    // Remembered in PlayerPrefs under "I2 Language" (here the language's column) and selected again at start-up.
    public static string CurrentLanguage {
        get { return currentLanguage ?? (currentLanguage = languages[PlayerPrefs.GetInt("I2 Language", 1)]); }
        set { currentLanguage = value; PlayerPrefs.SetInt("I2 Language", languages.IndexOf(value)); }
    }

    static LocalizationManager() {
        Engine.OnReset += () => currentLanguage = null;
        using (StreamReader reader = new StreamReader(typeof(LocalizationManager).Assembly.GetManifestResourceStream("I2Languages.csv"))) {
            languages = ReadRow(reader.ReadLine());
            string line;
            while ((line = reader.ReadLine()) != null) {
                if (line.Length == 0)
                    continue;
                List<string> row = ReadRow(line);
                terms[row[0]] = row;
            }
        }
    }

    private static List<string> ReadRow(string line) {
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++) {
            char c = line[i];
            if (c == '"') {
                if (quoted && i + 1 < line.Length && line[i + 1] == '"') {
                    cell.Append('"');
                    i++;
                } else {
                    quoted = !quoted;
                }
            } else if (c == ',' && !quoted) {
                cells.Add(cell.ToString().Replace("\\n", "\n"));
                cell.Clear();
            } else {
                cell.Append(c);
            }
        }
        cells.Add(cell.ToString().Replace("\\n", "\n"));
        return cells;
    }

    /// <summary>
    /// In this stub, both flags are ignored and only an exact language name matches. Column 0 holds
    /// the keys, so index 0 never counts as a language.
    /// </summary>
    public static bool HasLanguage(string language, bool allowDiscartingRegion = true, bool initialize = true) {
        return languages.IndexOf(language) > 0;
    }

    public static string GetTermTranslation(string term) {
        List<string> row;
        if (!terms.TryGetValue(term, out row))
            return null;
        return row[languages.IndexOf(CurrentLanguage)];
    }
}

}
