/*
 * Shows the login panel, checks that both fields are filled, posts the credentials as a form and,
 * depending on the reply text, either shows an error or stores the account and swaps this panel
 * for the main menu. A reply of "-1" or an empty body counts as an error, and "-2" means wrong
 * credentials. Any other reply is success data in the form "name|secret", which LoginSuccessful
 * splits. Registration can enter the same success path through RegistrationSuccessful.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
	public DrasavoInputField userName;
	public DrasavoInputField userPass;
	public DrasavoText statusText;

	public GameObject mainMenu;
	public GameObject toolkitPanel;

	public string phpPath = "https://launcher.example/plugins/auth/software-auth.php";
    public string userOverride = "";

	/// <summary>
	/// If a user is already valid when the panel starts, the menus are shown and this panel is
	/// hidden, so the login form is skipped.
	/// </summary>
	void Start()
	{
		if (AccountManager.validUser)
		{
			mainMenu.SetActive(true);
			toolkitPanel.SetActive(true);
			gameObject.SetActive(false);
		}
	}

	public void AttemptLogin()
	{
		statusText.text = "ATTEMPTING LOGIN";
		statusText.color = UISettings.UILightColor;

		if (ValidateFields())
		{
			StartCoroutine(LoginAttempt());
		}
	}

	/// <summary>
	/// Tab moves from the name field to the next selectable, and Shift+Tab moves from the password
	/// field back up. Each press of Enter or keypad Enter starts a new login attempt.
	/// </summary>
	void Update()
    {
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			if (userName.isFocused) userName.FindSelectableOnDown().Select();
			else if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				if (userPass.isFocused) userPass.FindSelectableOnUp().Select();
            }
		}

		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
			AttemptLogin();
	}

	bool ValidateFields()
	{
		if (userName.text.Length == 0)
		{
			statusText.text = "Username cannot be empty!";
			return false;
		}

		if (userPass.text.Length == 0)
		{
			statusText.text = "Password can not be empty!";
			return false;
		}

		return true;
	}

	/// <summary>
	/// isError marks request errors and empty or "-1" replies. Only a reply that is not an error
	/// and not "-2" reaches LoginSuccessful.
	/// </summary>
	void GetLoginResult(string result, bool isError = false)
	{
		if(isError)
		{
			statusText.Text = "Something went wrong...";
			statusText.color = new Color32(200, 31, 16, 255);
            Debug.Log("Login Error: " + result);
			return;
        }

		if (result == "-2")
		{
			statusText.Text = "Incorrect username or password";
			statusText.color = new Color32(200, 31, 16, 255);
			return;
		}

		statusText.Text = "Welcome to the forge!";
        statusText.color = new Color32(38, 141, 79, 255);
		StartCoroutine(LoginSuccessful(result));
	}

	IEnumerator LoginAttempt()
    {
		WWWForm form = new WWWForm();
		form.AddField("username", userName.text);
		form.AddField("userpass", userPass.text);
		form.AddField("key", "YOUR_API_KEY");

        Debug.Log("Sending request: " + userName.text);
		using (UnityWebRequest www = UnityWebRequest.Post(phpPath, form))
		{
			www.chunkedTransfer = false;
			www.SetRequestHeader("User-Agent", "DefaultBrowser");
			yield return www.SendWebRequest();

			if (!string.IsNullOrEmpty(www.error))
			{
				GetLoginResult(www.error, true);
			}
			else if(string.IsNullOrEmpty(www.downloadHandler.text) || www.downloadHandler.text == "-1")
			{
                GetLoginResult("Something has gone wrong", true);
            }
			else
			{
				GetLoginResult(www.downloadHandler.text);
            }
		}
	}

    public void RegistrationSuccessful(string reply)
    {
        StartCoroutine(LoginSuccessful(reply));
    }

    /// <summary>
    /// The half-second wait keeps the welcome message visible. The reply must contain at least one
    /// '|', because the second split part is read; for example, " abc | xyz" gives "abc" and "xyz"
    /// after trimming.
    /// </summary>
    IEnumerator LoginSuccessful(string reply)
    {
        yield return new WaitForSeconds(0.5f);
        reply.Split('|');
        if(string.IsNullOrEmpty(userOverride))
            AccountManager.SetUser(reply.Split('|')[0].Trim(), reply.Split('|')[1].Trim());
        else
            AccountManager.SetUser(reply.Split('|')[0].Trim(), reply.Split('|')[1].Trim());

        statusText.text = "...";
        statusText.color = UISettings.UILightColor;

        mainMenu.SetActive(true);
        toolkitPanel.SetActive(true);

        gameObject.SetActive(false);
    }
}
