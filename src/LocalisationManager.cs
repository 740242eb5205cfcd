using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalisationManager : MonoBehaviour
{
    public class LocalisedText
    {
        Dictionary<string, string> translations;

        public LocalisedText(string text, string languageLine)
        {
            translations = new Dictionary<string, string>();
            string[] devs = text.Split('\t');
            string[] devlangs = languageLine.Split('\t');
            for(int i = 0; i < devlangs.Length; i++)
            {
                if (i < devs.Length && !String.IsNullOrEmpty(devlangs[i]) && !String.IsNullOrEmpty(devs[i]))
                {
                    translations.Add(devlangs[i].Trim(), devs[i].Trim());
                }
            }
        }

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

        string[] langfile = languageReference.text.Split('\n');
        string languageline = langfile[0];
        string[] langs = languageline.Split('\t');
        for(int i = 0; i < langs.Length; i++)
        {
            languages.Add(langs[i].Trim());
        }

        for(int i = 1; i < langfile.Length; i++)
        {
            string[] devs = langfile[i].Split('\t');
            if (!translations.ContainsKey(devs[0]))
            {
                LocalisedText lt = new LocalisedText(langfile[i], languageline);
                translations.Add(devs[0], lt);
            }
        }
    }

    public static void SelectLanguage(string l)
    {
        selectedlanguage = l;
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
