using UnityEngine;

public class PatchVersionButton : MonoBehaviour
{
    string myVersion;
    PatchNotesUI patchUI;

    public void Initialize(string version, PatchNotesUI m)
    {
        myVersion = version;
        patchUI = m;
        GetComponent<DrasavoButton>().onClick.AddListener(Selected);

        GetComponent<TextButton>().Text = myVersion;
    }

    public void Selected()
    {
        patchUI.LoadPatchInfo(myVersion);
    }
}
