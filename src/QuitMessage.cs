/*
 * Intercepts quitting: while the launcher is busy, a yes/no prompt asks first. The quit goes
 * through only once quitMessageShown is set, either because the launcher is idle or because the
 * prompt was confirmed.
 */
using UnityEngine;

public class QuitMessage : MonoBehaviour
{
	bool quitMessageShown;

	public Launcher launcher;

	void Start()
	{
		quitMessageShown = false;
		Application.wantsToQuit += StopQuit;
	}

	void OnApplicationQuit()
	{
		if (quitMessageShown == false)
		{
			if (launcher.LauncherBusy)
			{
				PromptManager.YesNoPrompt("The launcher is still working on a patch. Are you sure you'd like to quit?", ConfirmQuit);
			}
			else
			{
				quitMessageShown = true;
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Returning false to wantsToQuit cancels the quit; Application.Quit then re-enters here with
	/// the flag set and returns true.
	/// </summary>
	bool StopQuit()
	{
		OnApplicationQuit();
		return quitMessageShown;
	}

	void ConfirmQuit(bool confirm)
	{
		if (confirm)
		{
			quitMessageShown = true;
			Application.Quit();
		}
	}
}
