/*
 * Gives one installed program a right-click menu for uninstalling, repairing and opening its
 * folder, plus an uninstall flow that asks for confirmation first. CreateMenu builds the menu, and
 * the shared RightClickButton2 press event sends the chosen command back to RightClickMenuPressed.
 * Uninstalling goes through a yes/no prompt before deleting files and raising OnUninstall.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class ToolkitSettings : MonoBehaviour
{
    public string software;
    public string softwareNiceName;

    public event VoidEvent OnUninstall;

    void Start()
    {
        // Every menu button raises this same event, so each instance hears every command;
        // appending software to each command lets an instance act only on its own.
        RightClickButton2.OnButtonPressed += this.RightClickMenuPressed;
    }

    void OnDestroy()
    {
        RightClickButton2.OnButtonPressed -= this.RightClickMenuPressed;
    }





    public void CreateMenu()
    {
        // Only one menu exists at a time; a right-click while a menu is open does nothing.
        if (RightClickMenu2.rightClickMenuOpen)
        {
            return;
        }

        RightClickMenu2 menu = UIUtilities.RightClickMenu();
        menu.SetCustomButton("Uninstall", new RightClickProperty("uninstall" + software));
        menu.SetCustomButton("Repair", new RightClickProperty("repair" + software));
        menu.AddDivider();
        menu.SetCustomButton("Go to folder", new RightClickProperty("go to folder" + software));
        menu.AddDivider();
        // The empty command matches none of the branches below, so Close only dismisses the menu.
        menu.SetCustomButton("Close", new RightClickProperty(""));
    }

    private void RightClickMenuPressed(RightClickProperty prop)
    {
        if (prop.Command == ("uninstall" + software))
        {
            Uninstall();
        }
        else if (prop.Command == ("repair" + software))
        {
            // Repair hands the program back to the update manager's queue rather than deleting
            // anything.
            UpdateManager.AddSoftware(software);
        }
        else if (prop.Command == ("go to folder" + software))
        {
            OpenInFileBrowser.Open(InstallLocationManager.SoftwarePath(software));
        }
    }


    public void Uninstall()
    {
        PromptManager.YesNoPrompt(LocalisationManager.Translation("Are you sure you want to uninstall") + " " + softwareNiceName + "?", this.ConfirmUninstall);
    }

    private void ConfirmUninstall(bool confirm)
    {
        if (confirm)
        {
            // Removes the install folder, then forgets the install path stored under the key
            // software + "Path".
            FileUtilities.RecursiveDelete(InstallLocationManager.SoftwarePath(software), false);
            PlayerPrefs.DeleteKey(software + "Path");
            PromptManager.AlertPrompt(software + " uninstalled!");
            if (OnUninstall != null)
            {
                OnUninstall();
            }
        }
    }

}
