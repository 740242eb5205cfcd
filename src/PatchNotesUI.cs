/*
 * Fills a list of version buttons for one software's patch notes and shows the note that is
 * chosen. SetSoftware restarts PopulatePatchVersionsList, which waits until the manager has notes
 * and then adds one button per frame. The first button is clicked a frame after it is created,
 * which through PatchVersionButton calls LoadPatchInfo to show that note.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Diagnostics;

public class PatchNotesUI : MonoBehaviour
{
    string software;

    public Transform versionsList;
    public DrasavoText patchNoteText;

    public PatchNotesManager noteManager;

    private void OnEnable()
    {
        // The first enable defaults to the "Launcher" notes.
        if (string.IsNullOrEmpty(software))
        {
            SetSoftware("Launcher");
        }
        else if (versionsList.childCount == 0)
        {
            // Closed while it waited for the notes: it waits again.
            SetSoftware(software);
        }
    }

    public void SetSoftware(string s)
    {
        // Stops an earlier fill, and any pending SelectButton, before the list is cleared and
        // refilled.
        StopAllCoroutines();
        UnityEngine.Debug.Log("Setting software");
        software = s;
        StartCoroutine(PopulatePatchVersionsList());
    }

    IEnumerator PopulatePatchVersionsList()
    {
        UIUtilities.ClearButtons(versionsList);

        // Opened while the manager still downloads the notes: the list fills once they arrive.
        while (noteManager.VersionsForSoftware(software).Count == 0)
        {
            yield return null;
        }

        bool firstSelected = false;

        foreach(PatchNotesManager.PatchNote note in noteManager.VersionsForSoftware(software))
        {            
            // firstSelected is false only for the first note, so only that button is selected.
            CreatePatchVersionButton(note.Version, !firstSelected);

            firstSelected = true;
            yield return null;
        }

    }   

    private void CreatePatchVersionButton(string version, bool select)
    {
        GameObject patchButton = Instantiate(Resources.Load("Prefabs/UI/DrasavoTextButton"), versionsList) as GameObject;
        patchButton.GetComponent<TextButton>().isTranslated = false;
        patchButton.AddComponent<PatchVersionButton>().Initialize(version, this);
        patchButton.AddComponent<MultiMenuHighlight>().SetButtonGroup("PatchVersionList");
        patchButton.GetComponent<MultiMenuHighlight>().staysToggledOnMultiClick = true;

        if(select)
        {
            StartCoroutine(SelectButton(patchButton));
        }
    }

    IEnumerator SelectButton(GameObject patchButton)
    {
        // The click happens a frame after the button is created rather than at once.
        yield return null;

        patchButton.GetComponent<DrasavoButton>().onClick.Invoke();
    }

    public void LoadPatchInfo(string version)
    {
        PatchNotesManager.PatchNote note = noteManager.GetPatchForVersion(software, version);

        // Example: version "1.2" with text "Fixes" shows "Version 1.2" on one line and "Fixes"
        // below it.
        patchNoteText.text = string.Format("Version {0}\n{1}", note.Version, note.Text);
    }
}
