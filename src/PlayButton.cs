/*
 * Drives one software's launch button in the launcher. Update sets interactivity for the two
 * toolkit builds, sets the label through SetVariableButtonText and sets the logo's grayscale by
 * install state, while OnApplicationFocus tracks whether a "MastersToolkit" process is running.
 * OnPress either launches an installed, valid product through LaunchToolkit or, when the product
 * is valid or its trial is activated, sets an install path under the persistent data path.
 * LaunchToolkit writes a user file, updates the config and pack authentication, logs an analytics
 * event and hands the name to the launcher.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.IO;

public class PlayButton : MonoBehaviour
{

    public Launcher launcher;
    public SetInstallLocation installPath;

    public string mySoftware;
    public string softwareNiceName;

    Button mybutton;
    public DrasavoText buttonText;
    public Image logo;

    public TextButton trialText;

    /// <summary>
    /// Set by a process check on focus change; the check looks for "MastersToolkit" whatever
    /// mySoftware is.
    /// </summary>
    bool toolkitRunning;
    bool launched;

    void Start()
    {
        toolkitRunning = false;
        launched = false;
        mybutton = GetComponent<Button>();

        // Copies the material so the grayscale set in Update affects only this logo.
        logo.material = Instantiate(logo.material);
    }

    private void OnApplicationFocus(bool focus)
    {
        bool wasRunning = toolkitRunning;

        // Runs only when the application gains or loses focus, so a toolkit started or closed in
        // between is noticed at the next focus change.
        toolkitRunning = Process.GetProcessesByName("MastersToolkit").Length > 0;

        // Clears launched once the toolkit goes from running to stopped, so the button can be used
        // again.
        if (wasRunning && !toolkitRunning)
        {
            launched = false;
        }

        ((DrasavoTextImageButton)mybutton).toggledOn = toolkitRunning;
        ((DrasavoTextImageButton)mybutton).RefreshButton();
    }

    void Update()
    {
        bool valid = AccountManager.validUser ? PackAuthManager.ItemIsValid(mySoftware) : false;

        if (mySoftware == "MastersToolkit")
        {
            // Disabled while this software is the launcher's current thread, the user or item is
            // not valid, products are not yet known, or it has been launched or is running.
            // Buttons for other software keep their interactivity.
            mybutton.interactable = launcher.CurrentSoftwareThread != mySoftware &&
                AccountManager.validUser &&
                PackAuthManager.ItemIsValid(mySoftware) &&
                PackAuthManager.ProductsKnown() &&
                !launched && !toolkitRunning;
        }
        else if (mySoftware == "MastersToolkitTest")
        {
            mybutton.interactable = launcher.CurrentSoftwareThread != mySoftware &&
                AccountManager.validUser &&
                PackAuthManager.ItemIsValid(mySoftware) &&
                PackAuthManager.ProductsKnown() &&
                !launched && !toolkitRunning;
        }

        SetVariableButtonText();

        // 0 shows the logo in colour when installed, 1 shows it fully gray when not.
        logo.material.SetFloat("_GrayscaleAmount", InstallLocationManager.IsInstalled(mySoftware) ? 0 : 1);
    }

    void SetVariableButtonText()
    {
        // Checked in order: launched (Running or Launching), updating, not installed (Install),
        // then Launch if valid or the trial is not activated; in any other case the label keeps
        // its previous text.
        if (launched)
        {
            if (toolkitRunning)
            {
                buttonText.Text = LocalisationManager.Translation("Running") + " " + LocalisationManager.Translation(softwareNiceName);
            }
            else
            {
                buttonText.Text = LocalisationManager.Translation("Launching") + " " + LocalisationManager.Translation(softwareNiceName);
            }
        }
        else if (launcher.CurrentSoftwareThread == mySoftware)
        {
            buttonText.Text = LocalisationManager.Translation("Updating") + " " + LocalisationManager.Translation(softwareNiceName);
        }
        else
        {
            if (!InstallLocationManager.IsInstalled(mySoftware))
            {
                buttonText.Text = LocalisationManager.Translation("Install") + " " + LocalisationManager.Translation(softwareNiceName);
            }
            else if (PackAuthManager.ItemIsValid(mySoftware) || !PackAuthManager.TrialHasBeenActivated(mySoftware))
            {
                buttonText.Text = LocalisationManager.Translation("Launch") + " " + LocalisationManager.Translation(softwareNiceName);
            }
        }
    }

    public void OnPress()
    {
        UnityEngine.Debug.Log("Play Button Pressed - " + mySoftware);

        if(RightClickMenu2.rightClickMenuOpen)
        {
            return;
        }

        if (InstallLocationManager.IsInstalled(mySoftware) && PackAuthManager.ItemIsValid(mySoftware))
        {
            LaunchToolkit();
        }
        else
        {
            // Stops only when the item is invalid and no trial has been activated; a valid but
            // uninstalled item, or one with an activated trial, goes on to install.
            if (!PackAuthManager.TrialHasBeenActivated(mySoftware) && !PackAuthManager.ItemIsValid(mySoftware))
            {
                UnityEngine.Debug.Log("Item isn't valid: " + mySoftware);
                return;
            }

            UnityEngine.Debug.Log("Setting install path");

            // Example: for "MTTouchClient" the path is the persistent data path followed by
            // "/MTTouchClient"; the resolved path is then saved in PlayerPrefs under the software
            // name.
            installPath.SetInstallPathDirectly(mySoftware, UnityEngine.Application.persistentDataPath + "/" + mySoftware);

            PlayerPrefs.SetString(mySoftware, InstallLocationManager.GetPath(mySoftware));
            PlayerPrefs.Save();

        }
    }

    void LaunchToolkit()
    {
        UpdateManager.RemoveSoftware(mySoftware);

        //Write User File
        StreamWriter writer = new StreamWriter(InstallLocationManager.SoftwarePath(mySoftware) + "user");
        writer.WriteLine(AccountManager.currentUser);
        writer.WriteLine(InstallLocationManager.PacksBasePath);
        writer.WriteLine(InstallLocationManager.QuavobexDataPath);
        writer.Close();

        if(mySoftware == "MastersToolkit")
        {
            LegacySupport();
        }

        ConfigFileManager.SetConfigVariable(mySoftware, "datapath", InstallLocationManager.QuavobexDataPath);

        PackAuthManager.AuthenticateAllAllowedPacks();

        if(mySoftware == "MastersToolkit")
        {
            if(PackAuthManager.TrialHasBeenActivated("MastersToolkit") && !PackAuthManager.ItemPurchased("MastersToolkit"))
            {
                SendAnalytics.AddEvent(new LoggedEvent("Software Launch", Launcher.instance.GetCurrentVersion("MastersToolkit"), "Masters Toolkit Trial"));
            }
            else
            {
                SendAnalytics.AddEvent(new LoggedEvent("Software Launch", Launcher.instance.GetCurrentVersion("MastersToolkit"), "Masters Toolkit"));
            }
        }
        else if(mySoftware == "MastersToolkitTest")
        {
            // The trial label for the test build depends on the "MastersToolkit" trial and
            // purchase state.
            if(PackAuthManager.TrialHasBeenActivated("MastersToolkit") && !PackAuthManager.ItemPurchased("MastersToolkit"))
            {
                SendAnalytics.AddEvent(new LoggedEvent("Software Launch", Launcher.instance.GetCurrentVersion("MastersToolkitTest"), "Masters Toolkit Beta Trial"));
            }
            else
            {
                SendAnalytics.AddEvent(new LoggedEvent("Software Launch", Launcher.instance.GetCurrentVersion("MastersToolkitTest"), "Masters Toolkit Beta"));
            }
        }
        else if(mySoftware == "MTTouchClient")
        {
            SendAnalytics.AddEvent(new LoggedEvent("Software Launch", Launcher.instance.GetCurrentVersion("MTTouchClient"), "MT Touch Client"));
        }

        //Launch Software
        launcher.LaunchButton_click(mySoftware);
        // Set after the handoff; it disables the toolkit buttons and shows Launching until a focus
        // check finds the process.
        launched = true;
    }

    void LegacySupport()
    {
        //Removal of ambience
        foreach (string prod in PackAuthManager.GetAllowedProducts())
        {
            // Deletes SFX/Ambience from each allowed pack, and from the user's MyAssets folder,
            // when present.
            if (Directory.Exists(InstallLocationManager.PackPath(prod) + "SFX/Ambience"))
            {
                FileUtilities.RecursiveDelete(InstallLocationManager.PackPath(prod) + "SFX/Ambience", true);
            }
        }

        if (Directory.Exists(InstallLocationManager.QuavobexDataPath + "MyAssets/SFX/Ambience"))
        {
            FileUtilities.RecursiveDelete(InstallLocationManager.QuavobexDataPath + "MyAssets/SFX/Ambience", true);
        }


    }
}
