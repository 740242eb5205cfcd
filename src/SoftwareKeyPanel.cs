/*
 * Validates a product key entered by the current user against a server and shows the outcome. On
 * success the user is authorised for two items and the panel closes. ValidateKey starts SendKey,
 * which passes the reply body to ShowResult, and ShowResult may in turn start KeySuccessful.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SoftwareKeyPanel : MonoBehaviour
{
    public InputField keyInput;
    public Text statusText;

    public void ValidateKey()
    {
        StartCoroutine(SendKey());
    }

    /// <summary>
    /// Only the exact strings "NO KEY", "USED KEY" and "SUCCESS" are recognised. Any other text,
    /// including an empty body, shows the generic failure message.
    /// </summary>
    void ShowResult(string result)
    {
        switch (result)
        {
            case "NO KEY":
                statusText.text = "That is not a valid key";
                statusText.color = Color.red;
                break;
            case "USED KEY":
                statusText.text = "That key is already in use";
                statusText.color = Color.red;
                break;
            case "SUCCESS":
                statusText.text = "Key confirmed!";
                statusText.color = Color.green;
                StartCoroutine(KeySuccessful());
                break;
            default:
                statusText.text = "Something went wrong on our end";
                statusText.color = Color.red;
                break;
        }
    }

    /// <summary>
    /// The items are authorised at once. The half-second wait only keeps the confirmation visible
    /// before the panel hides.
    /// </summary>
    IEnumerator KeySuccessful()
    {
        PackAuthManager.AddAuthorisedItems(new string[] { "MastersToolkit", "Essentials" });
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);
    }

    IEnumerator SendKey()
    {
        WWWForm form = new WWWForm();
        form.AddField("key", "YOUR_API_KEY");
        form.AddField("mode", "validate");
        form.AddField("username", AccountManager.currentUser);
        form.AddField("keyCode", keyInput.text);

        using (UnityWebRequest www = UnityWebRequest.Post("https://launcher.example/plugins/key-management/key-manager.php", form))
        {
            www.chunkedTransfer = false;
            www.SetRequestHeader("User-Agent", "DefaultBrowser");
            yield return www.SendWebRequest();

            // A request error is only logged, and the body text, whatever it holds, still goes to
            // ShowResult.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }

            ShowResult(www.downloadHandler.text);
        }
    }
}
