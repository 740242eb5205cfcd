/*
 * Logs out the account, then shows the login canvas and hides both the main menu canvas and its
 * options.
 */
using UnityEngine;

public class LogoutButton : MonoBehaviour
{
	public GameObject loginCanvas;

	public GameObject mainMenuCanvas;

	public GameObject mainMenuOptions;

	public void Logout()
	{
		AccountManager.Logout();
		loginCanvas.SetActive(value: true);
		mainMenuCanvas.SetActive(value: false);
		mainMenuOptions.SetActive(value: false);
	}
}
