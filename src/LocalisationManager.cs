/*
 * Loads a tab-separated table from Resources whose first row names the columns and whose later
 * rows each hold a key text followed by its translations. Translation looks up the selected
 * language and returns its input unchanged whenever the table, the text, the language or a
 * non-empty translation is missing. Choosing a language saves it through ConfigFileManager, raises
 * OnLanguageChanged and refreshes the UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalisationManager : MonoBehaviour
{
    public class LocalisedText
    {
        Dictionary<string, string> translations;

        /// <summary>
        /// Pairs each cell with the header name in the same column and skips empty names or cells.
        /// For example, header "Key\tEnglish\tFrench" with row "Play\tPlay\tJouer" gives Key→Play,
        /// English→Play, French→Jouer. Trim strips the '\r' left by splitting on '\n', and a
        /// repeated header name makes Add throw.
        /// </summary>
        public LocalisedText(string text, string languageLine)
        {
            translations = new Dictionary<string, string>();
            string[] columns = text.Split('\t');
            string[] languageColumns = languageLine.Split('\t');
            for(int i = 0; i < languageColumns.Length; i++)
            {
                if (i < columns.Length && !String.IsNullOrEmpty(languageColumns[i]) && !String.IsNullOrEmpty(columns[i]))
                {
                    translations.Add(languageColumns[i].Trim(), columns[i].Trim());
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown language, and the outer Translation treats that as a miss.
        /// </summary>
        public string Translation(string language)
        {
            if (translations.ContainsKey(language.Trim()))
            {
                return translations[language.Trim()];
            }
            return null;
        }

    }

    static Dictionary<string, LocalisedText> translations;
    static List<string> languages;
    static string selectedlanguage;

    static TextAsset languageReference;

    public static event StringEvent OnLanguageChanged;

    void Awake()
    {
        languageReference = Resources.Load("Languages/Localisation") as TextAsset;
        BuildLocalisation();
        selectedlanguage = ConfigFileManager.GetVariable("Language", "English");
    }

    static void BuildLocalisation()
    {
        languages = new List<string>();
        translations = new Dictionary<string, LocalisedText>();

        string[] lines = languageReference.text.Split('\n');
        string languageline = lines[0];
        string[] langs = languageline.Split('\t');
        for(int i = 0; i < langs.Length; i++)
        {
            languages.Add(langs[i].Trim());
        }

        // Row keys are the first cell, untrimmed, so lookups must match it exactly. When a key
        // appears more than once, the first row wins.
        for(int i = 1; i < lines.Length; i++)
        {
            string[] columns = lines[i].Split('\t');
            if (!translations.ContainsKey(columns[0]))
            {
                LocalisedText lt = new LocalisedText(lines[i], languageline);
                translations.Add(columns[0], lt);
            }
        }
    }

    /// <summary>
    /// Keeps the untrimmed name in memory but saves it trimmed. Lookups trim anyway, so both match.
    /// </summary>
    public static void SelectLanguage(string language)
    {
        selectedlanguage = language;
        ConfigFileManager.SetConfigVariable("Language", selectedlanguage.Trim());

        if (OnLanguageChanged != null)
        {
            OnLanguageChanged(selectedlanguage);
        }

        UISettings.RefreshUI();        
    }

    public static string SelectedLanguage
    {
        get
        {
            return selectedlanguage;
        }
    }

    public static List<string> AllLanguages
    {
        get
        {
            return languages;
        }
    }

    public static string Translation(string text)
    {
        if (translations == null)
        {
            return text;
        }

        if (String.IsNullOrEmpty(text))
        {
            return text;
        }

        if (selectedlanguage == null)
        {
            return text;
        }

        if (translations.ContainsKey(text))
        {
            string ret = translations[text].Translation(selectedlanguage);

            if (String.IsNullOrEmpty(ret))
            {
                return text;
            }
            else
            {
                return ret;
            }
        }

        return text;
    }
}
