/*
 * Points this object's OpenURL at the Hungarian support address when Hungarian is selected,
 * otherwise at the general one, and follows later language changes.
 */
using UnityEngine;

public class SetHungarianEmail : MonoBehaviour
{
	void Start()
	{
		LocalisationManager.OnLanguageChanged += LanguageChanged;
		LanguageChanged(LocalisationManager.SelectedLanguage);
	}

	void LanguageChanged(string language)
	{
		GetComponent<OpenURL>().url = language == "Hungarian" ? "mailto:support-hu@launcher.example" : "mailto:support@launcher.example";
	}
}
