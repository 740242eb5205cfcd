/*
 * Shows a coloured status line for one software, recomputed every frame from the launcher, the
 * queue, the authorization and the install state. The checks run in priority order and the first
 * match wins, so reordering them changes what users see. Colours are applied with TextMeshPro
 * rich-text color tags.
 */
using UnityEngine;
using TMPro;

public class SoftwareStatusText : MonoBehaviour
{

    // 00A4FF -- blue-ish colour

    public string software;

    public TextMeshProUGUI myText;
    public TextMeshProUGUI trialSoftwareText;
    string updateColor = "#00A4FF";
    string versionColor = "#FFFFFF";
    string errorColor = "#FF0000";

    public Launcher launcher;
    public GameObject feedbackForm;

    void Start()
    {
        // Sets a message before the first Update, which then overwrites it every frame.
        if (!InstallLocationManager.IsInstalled(software))
        {
            SetText("Click below to install", updateColor);
        }
    }
    void Update()
    {
        // While the launcher is busy, the running job, then the update queue and then the install
        // queue take precedence over the version display.
        if (launcher.LauncherBusy)
        {
            if (launcher.CurrentSoftwareThread == software)
            {
                SetText("UPDATING", updateColor);
                return;
            }
            if (UpdateManager.softwareQueue.Contains(software))
            {
                SetText("Queued", updateColor);
                return;
            }
            if (UpdateManager.installQueue.Contains(software))
            {
                SetText("Install Queued", updateColor);
                return;
            }
            if (launcher.GetCurrentVersion(software) != null)
            {
                SetText("v" + launcher.GetCurrentVersion(software), versionColor);
                return;
            }
            SetText("Click PLAY to install", updateColor);
            return;
        }

        else
        {
            // Authorization is checked for MastersToolkit, not for this software, so every
            // instance shows the inactive state when that item is invalid.
            if (!PackAuthManager.ItemIsValid("MastersToolkit"))
            {
                SetText("Not currently active", updateColor);
                // When a trial is still available and a trial text is assigned, this replaces the
                // inactive message.
                if (!PackAuthManager.TrialHasBeenActivated(software) && trialSoftwareText != null)
                {
                    SetText("Click PLAY to start trial", updateColor);
                }
                return;
            }

            if (!InstallLocationManager.IsInstalled(software))
            {
                SetText("Click PLAY to install", updateColor);
                return;
            }
            if (UpdateManager.testQueue.Contains(software))
            {
                SetText("Checking for updates", updateColor);
                return;
            }
            if (launcher.GetCurrentVersion(software) != null)
            {
                SetText("v" + launcher.GetCurrentVersion(software), versionColor);
                return;
            }
            SetText("No version found", versionColor);
        }
    }

    void SetText(string text, string color)
    {
        // For example, ("Queued", "#00A4FF") produces <color=#00A4FF>Queued</color>.
        myText.text = string.Format("<color={0}>{1}</color>", color, text);
    }
}
