/*
 * Asks the user to confirm before opening url; on yes it logs an analytics event and opens the
 * address with Process.Start, falling back to Application.OpenURL if that throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenURL : MonoBehaviour {

	public string url;

	public void GoToURL()
	{
		if(!string.IsNullOrEmpty(url))
			PromptManager.YesNoPrompt("This will open your browser and proceed to:\n" + url + "\nWould you like to continue?", ConfirmGoToURL);
	}

	public void ConfirmGoToURL(bool confirm)
	{
		if (confirm)
		{
			SendAnalytics.AddEvent(new LoggedEvent("URL click", url, "Quavobex Launcher"));
			try
			{
				System.Diagnostics.Process.Start(url);
			}
			catch
			{
				Application.OpenURL(url);
			}
		}
	}
	
}
