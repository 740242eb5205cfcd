/*
 * Drives the new-account form. Users already valid at start skip straight to the main menu and
 * toolkit panels. Tab and Shift+Tab move focus between the email, username and password fields,
 * and Enter or the button runs local checks before the form is POSTed to phpPath. The plain-text
 * reply is compared with known failure messages; any other reply counts as success, is split into
 * two fields for AccountManager.SetUser, and the view switches to the menu panels.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Linq;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class UserRegistration : MonoBehaviour
{

	public GameObject loginPanel, mainMenuPanel, toolkitPanel;
	public DrasavoInputField username, password, email;
	public DrasavoText statusText;

	public string phpPath = "https://launcher.example/wp-content/plugins/accounts/RegisterUser.php";

	private string pw;

	private void Start()
    {


		if (AccountManager.validUser)
		{


			mainMenuPanel.SetActive(true);
			toolkitPanel.SetActive(true);
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Order is email, username, password; Tab on password and Shift+Tab on email do nothing,
		// so focus does not wrap.
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			if (email.isFocused)
			{
				if (!(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
					username.Select();
			}
			else if (username.isFocused)
			{
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
					email.Select();
				else
					password.Select();
			}
			else if (password.isFocused)
			{
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
					username.Select();
			}
		}

		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			ProcessRegistration();
		}
	}

	/// <summary>
	/// Checks run in order and only the first failure is shown, e.g. email and username filled with
	/// password "abc" reports the 6-character rule; the email check only requires an '@' anywhere.
	/// </summary>
	public void ProcessRegistration()
	{
		if (string.IsNullOrEmpty(email.text))
		{
			statusText.text = "You must enter an email address!";
			return;
		}
		else if (email.text.IndexOf('@') == -1)
		{
			statusText.text = "An email must have an @ symbol!";
			return;
		}
		else if (string.IsNullOrEmpty(username.text))
		{
			statusText.text = "You must enter a username!";
			return;
		}
		else if (string.IsNullOrEmpty(password.text))
		{
			statusText.text = "You must enter a password!";
			return;
		}
		else if (password.text.Length < 6)
		{
			statusText.text = "Your password must have at least 6 characters!";
			return;
		}

		pw = password.text;
		StartCoroutine(RegisterAttempt());
	}

	IEnumerator RegisterAttempt()
	{
		//POST the data to the server
		WWWForm form = new WWWForm();
		form.AddField("username", username.text);
		form.AddField("userpass", password.text);
		form.AddField("useremail", email.text);
		form.AddField("key", "REGISTRATION_KEY_PLACEHOLDER");

		// The using block disposes the request once the coroutine resumes and finishes handling
		// the reply.
		using (UnityWebRequest www = UnityWebRequest.Post(phpPath, form))
		{

			www.chunkedTransfer = false;
			www.SetRequestHeader("User-Agent", "DefaultBrowser");

			statusText.text = "Registering...";


			yield return www.SendWebRequest();
			// Transport or HTTP errors show a generic message; an empty or "-1" reply is only
			// logged, leaving "Registering..." on screen.
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("ERROR! " + www.error);
				statusText.text = "Error reaching registration script";
			}
			else
			{
				if (!string.IsNullOrEmpty(www.downloadHandler.text) && www.downloadHandler.text != "-1")
					ProcessResult(www.downloadHandler.text);
				else
					Debug.Log("An error occurred!");
			}
		}
	}

	/// <summary>
	/// Matches are exact, whole-string comparisons; any unmatched reply is treated as success.
	/// </summary>
	private void ProcessResult(string data)
	{
		if (data == "Sorry, that username already exists!")
		{
			statusText.text = "Error: Username already exists!";
		}
		else if (data == "Sorry, that email address is already used!")
		{
			statusText.text = "Error: Email already exists!";
		}
		else if (data == "0")
		{
			statusText.text = "Error: Registration failed!";
		}
		else
		{
			StartCoroutine(RegistrationSuccessful(data));
		}
	}

	IEnumerator RegistrationSuccessful(string reply)
	{
		statusText.Text = "Registration successful!\nWelcome to the forge!";
		statusText.color = new Color32(38, 141, 79, 255);

		// The pause keeps the success message visible before the panels switch.
		yield return new WaitForSeconds(1.5f);

		// The reply is expected as two '|'-separated fields, e.g. "alice | 42" gives "alice" and
		// "42" after trimming.
		string[] parts = reply.Split('|');
		AccountManager.SetUser(parts[0].Trim(), parts[1].Trim());

		statusText.text = "...";
		statusText.color = UISettings.UILightColor;

		mainMenuPanel.SetActive(true);
		toolkitPanel.SetActive(true);
		gameObject.SetActive(false);
	}
}
