/*
 * Fills a dropdown with every available language and preselects the current one. When the user
 * picks an option, its text goes back to LocalisationManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettingsPanel : MonoBehaviour
{
    public DrasavoDropdown languageDropdown;
    void Start()
    {
        languageDropdown.AddOptions(LocalisationManager.AllLanguages);
        // Stays at 0 when the selected language is not in the list, so the first language is
        // shown.
        int selectedOption = 0;
        for (int i = 0; i < languageDropdown.options.Count; i++)
        {
            if (languageDropdown.options[i].text == LocalisationManager.SelectedLanguage)
            {
                selectedOption = i;
                break;
            }
        }

        languageDropdown.value = selectedOption;
        languageDropdown.RefreshShownValue();
    }

    public void LanguageSelected(int value)
    {
        LocalisationManager.SelectLanguage(languageDropdown.options[value].text);
    }
}
