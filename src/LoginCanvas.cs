/*
 * Shows the login panel on every frame where the account is not a valid user, and hides it
 * otherwise.
 */
using UnityEngine;

public class LoginCanvas : MonoBehaviour
{
	public GameObject loginPanel;

	private void Update()
	{
		loginPanel.SetActive(!AccountManager.validUser);
	}
}
