/*
 * Shows the notification prompt on Start unless its config flag, which defaults to false, is
 * already true.
 */
using UnityEngine;

public class ShowNotificationPrompt : MonoBehaviour
{
	public NewPackPrompt notificationPrompt;

	void Start()
	{
		if (ConfigFileManager.GetVariable(notificationPrompt.myNotification, false) == false)
		{
			notificationPrompt.gameObject.SetActive(true);
		}
	}
}
