/*
 * Runs the installation settings page: it moves the content library, keeps the auto-install
 * toggles, deletes the Arkencore pack and redeems codes. A library move is a chain of calls.
 * MoveLibrary records the old path and opens a folder browser, and the static path-selected event
 * calls SetContentFolderText. That method asks whether to copy the data. A yes hands the copy to
 * the launcher, which reports back through OnDatapathChanged; a no goes straight to
 * DataPathCopyComplete. Code redemption posts the code to a web service in a coroutine and turns
 * the reply into a status message, and a flag blocks overlapping requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using Crosstales.FB;

public class InstallationSettingsPanel : MonoBehaviour
{
    /// <summary>
    /// Holds the library path from before the move, so the copy step knows where the data came
    /// from; only MoveLibrary sets it.
    /// </summary>
    private string prevDataPath = "";

    public DrasavoText contentLibraryText;

    public SetInstallLocation install;
    public Launcher launcher;

    public Toggle autoInstallToolkit;
    public Toggle autoInstallArkencore;

    public DrasavoInputField codeRedeemField;
    public DrasavoText codeRedeemStatusText;
    bool redeemingCode;



    void Awake()
    {
        // The event is static, so this handler sees path selections from every SetInstallLocation,
        // and SetContentFolderText filters them by software name.
        SetInstallLocation.OnInstallPathSelected += SetContentFolderText;
        // Both outcomes of the copy prompt end in DataPathCopyComplete: a no calls it directly,
        // and a finished copy reaches it through this event.
        launcher.OnDatapathChanged += DataPathCopyComplete;
        contentLibraryText.Text = InstallLocationManager.QuavobexDataPath;
    }
    void OnEnable()
    {
        // The stored flags are re-read each time the panel is shown, and default to on when they
        // were never saved.
        autoInstallToolkit.isOn = ConfigFileManager.GetVariable("AutoInstallToolkit", true);
        autoInstallArkencore.isOn = ConfigFileManager.GetVariable("AutoInstallArkencore", true);
    }

    public void MoveLibrary()
    {
        // This must be captured before the picker runs, because confirming a new path changes
        // QuavobexDataPath.
        prevDataPath = InstallLocationManager.QuavobexDataPath;
        install.SetInstallPath("QuavobexDataPath");
    }
    public void OpenContentFolder()
    {
        OpenInFileBrowser.Open(InstallLocationManager.QuavobexDataPath);
    }

    void SetContentFolderText(string software)
    {
        // Only selections for the data library are handled; selections for any other software name
        // are ignored.
        if (software == "QuavobexDataPath")
        {
            contentLibraryText.text = InstallLocationManager.QuavobexDataPath;
            PromptManager.YesNoPrompt("Would you like to copy your data to the new path?", CopyDataToNewPath);
        }
    }
    void CopyDataToNewPath(bool copyData)
    {
        if (copyData)
        {
            // The launcher copies from the remembered old path; it reports completion through
            // OnDatapathChanged.
            launcher.ChangeDataFolderPath(prevDataPath);
        }
        else
        {
            DataPathCopyComplete();
        }
    }
    void DataPathCopyComplete()
    {
        PromptManager.AlertPrompt("Content folder has been changed!");
        UpdateManager.RefreshPatchCheck();
    }

    public void RefreshPatchCheck()
    {
        UpdateManager.RefreshPatchCheck();
    }

    public void SetAutoInstallToolkit(bool val)
    {
        ConfigFileManager.SetConfigVariable("AutoInstallToolkit", val);
    }

    public void SetAutoInstallArkencore(bool val)
    {
        ConfigFileManager.SetConfigVariable("AutoInstallArkencore", val);
    }

    public void DeleteArkencore()
    {
        PromptManager.YesNoPrompt("Are you sure you would like to delete the Arkencore pack?\nYou will need to restart your Launcher to reinstall it", ConfirmDeleteArkencore);
    }

    void ConfirmDeleteArkencore(bool delete)
    {
        // Deletion only starts on a yes answer; a no leaves the pack installed.
        if (delete)
        {
            FilesManager.DeleteContentThreaded("Arkencore");
        }
    }

    public void RedeemCode()
    {
        // Clicks are ignored while a request is in flight, so the same code is not posted twice.
        if (redeemingCode)
        {
            return;
        }
        string softwareKey = codeRedeemField.text;
        if (string.IsNullOrEmpty(softwareKey))
        {
            codeRedeemStatusText.Text = "You must enter a code";
            return;
        }

        // RedeemCustomCode clears this flag when it ends, on both the error and the success path.
        redeemingCode = true;
        codeRedeemStatusText.Text = "Redeeming code...";
        StartCoroutine(RedeemCustomCode(softwareKey));
    }

    IEnumerator RedeemCustomCode(string softwareKey)
    {
        // The user name, the entered code and a service key are sent as form fields of a POST
        // request.
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("username", AccountManager.currentUser);
        wwwForm.AddField("softwarekey", softwareKey);
        wwwForm.AddField("key", "YOUR_API_KEY");

        using (UnityWebRequest www = UnityWebRequest.Post("https://launcher.example/wp-content/plugins/KeyService/RegisterKey.php", wwwForm))
        {
            www.SetRequestHeader("User-Agent", "DefaultBrowser");

            yield return www.SendWebRequest();

            // A transport or HTTP error leaves the pack list untouched and only shows a generic
            // message.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                codeRedeemStatusText.Text = "An error occurred trying to redeem this code";
            }
            else
            {
                // HTML line breaks become newlines before matching, so an error code only matches
                // when it is the whole reply.
                string resultText = www.downloadHandler.text.Replace("<br/>", "\n");
                string displayText = "";
                string[] split;
                switch (resultText)
                {
                    case "E1":
                        displayText = "Your username does not seem to exist!\nPlease contact the developers";
                        break;
                    case "E2":
                        displayText = "This is not a valid code!";
                        break;
                    case "E3":
                        displayText = "This key has already been claimed!";
                        break;
                    case "E4":
                        displayText = "An error occurred redeeming this key!";
                        break;
                    default:
                        // A success reply has the form pack|name. For example, "A|B" authorizes
                        // pack A and shows "Code redeemed: B!". A reply with no bar shows the
                        // error text.
                        split = resultText.Split('|');
                        if (split.Length == 1)
                        {
                            displayText = "An error occurred redeeming this key!";
                            break;
                        }

                        displayText = "Code redeemed: " + split[1] + "!";
                        // The pack is added first, then listeners are notified and the list is
                        // refreshed, so the UI shows the new authorization.
                        PackAuthManager.AddAllowedPack(split[0]);
                        PackAuthManager.instance.CallPacksAuthorized();
                        PackAuthManager.instance.Refresh();
                        break;
                }
                codeRedeemStatusText.Text = displayText;
                Debug.Log("Response: " + resultText);
            }
        }

        // This runs after the using block has disposed the request, whatever the outcome, and it
        // re-enables RedeemCode.
        redeemingCode = false;
    }
}
