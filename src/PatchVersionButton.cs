/*
 * Labels a button with a version and, when the button is clicked, asks the owning PatchNotesUI to
 * show that version's notes.
 */
using UnityEngine;

public class PatchVersionButton : MonoBehaviour
{
    string myVersion;
    PatchNotesUI patchUI;

    public void Initialize(string version, PatchNotesUI notesUI)
    {
        myVersion = version;
        patchUI = notesUI;
        GetComponent<DrasavoButton>().onClick.AddListener(Selected);

        GetComponent<TextButton>().Text = myVersion;
    }

    public void Selected()
    {
        patchUI.LoadPatchInfo(myVersion);
    }
}
