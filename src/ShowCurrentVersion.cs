/*
 * Shows the installed version of one software in a text component. It refreshes on start, on
 * window focus changes, and when the launcher, the toolkit settings or the update manager report a
 * change. Events that carry a name update only when it matches this software; the overload without
 * a parameter serves events that carry no name.
 */
using UnityEngine;

public class ShowCurrentVersion : MonoBehaviour
{
    public Launcher launcher;

    public string textStart;
    public string software;
    public bool shortVersion;

    DrasavoText myText;

    public ToolkitSettings tks;

    void Awake()
    {
        myText = GetComponent<DrasavoText>();
        launcher.OnSoftwareComplete += UpdateValue;
        if (tks != null)
        {
            tks.OnUninstall += UpdateValue;
        }
        UpdateManager.OnSoftwareUpdateComplete += UpdateValue;
    }

    void Start()
    {
        UpdateValue(software);
    }

    void OnApplicationFocus(bool focus)
    {
        UpdateValue(software);
    }

    void UpdateValue()
    {
        UpdateValue(software);
    }
    void UpdateValue(string softwareName)
    {
        if (this.gameObject == null) { return; }
        if (myText == null) { return; }
        if (softwareName == software)
        {
            if (launcher == null) { return; }
            // An empty or null version clears the text instead of showing a bare prefix.
            string versionNumber = launcher.GetCurrentVersion(software);
            if (string.IsNullOrEmpty(versionNumber))
            {
                myText.Text = "";
                return;
            }
            // For example, textStart "Toolkit " with version 1.2 shows "Toolkit v1.2" when
            // shortVersion is set, and "Toolkit version 1.2" otherwise.
            myText.Text = textStart + (shortVersion ? "v" : "version ") + versionNumber;
        }
    }
}
