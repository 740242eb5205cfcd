/*
 * Shows an update indicator for one program and starts its update when clicked. Availability
 * arrives through UpdateManager's available and complete events, or from availableUpdates when the
 * object is enabled. Each of these sets updateAvailable and toggles the Button, the image or
 * TextButton graphic, and the tooltip text. Update keeps the graphic visible only while the
 * program is installed and an update is pending. StartUpdate queues the program, except for the
 * launcher's own id, which opens a link instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateButton : MonoBehaviour
{
    public string mySoftware;
    DrasavoUIImage myImg;
    public IUnderstandPrompt prompt;
    /// <summary>
    /// Drives every visibility choice here; it is true from an available-update report until
    /// completion or StartUpdate.
    /// </summary>
    bool updateAvailable;

    // Start is called before the first frame update
    void Start()
    {
        // On first enable, OnEnable runs before Start, so an update already in availableUpdates
        // has set this flag by now. Start needs a Button on the object, while the event handlers
        // check for one first.
        GetComponent<Button>().interactable = updateAvailable;
        if (GetComponent<DrasavoUIImage>() != null)
        {
            GetComponent<DrasavoUIImage>().enabled = updateAvailable;
        }
        else
        {
            GetComponent<TextButton>().targetGraphic.enabled = updateAvailable;
        }
        // Cached once here; when it is null, Update falls back to the TextButton graphic.
        myImg = GetComponent<DrasavoUIImage>();
        UpdateManager.OnSoftwareUpdateAvailable += SoftwareUpdate;
        UpdateManager.OnSoftwareUpdateComplete += SoftwareUpdateComplete;
    }

    // Update is called once per frame
    void Update()
    {
        if(myImg != null)
        {
            // Checked again every frame, so uninstalling hides the indicator even while
            // updateAvailable stays true.
            myImg.enabled = InstallLocationManager.IsInstalled(mySoftware) && updateAvailable;
        }
        else if(GetComponent<TextButton>() != null)
        {
            GetComponent<TextButton>().targetGraphic.enabled = InstallLocationManager.IsInstalled(mySoftware) && updateAvailable;
        }
        
    }

    void OnEnable()
    {
        // Picks up an update recorded before Start subscribed; the null guard covers a dictionary
        // that does not exist yet.
        if(UpdateManager.availableUpdates != null)
        {
            if(UpdateManager.availableUpdates.ContainsKey(mySoftware))
            {
                SoftwareUpdate(mySoftware, UpdateManager.availableUpdates[mySoftware]);
            }
        }
    }

    void SoftwareUpdate(string product, string version)
    {
        // A null or empty version is ignored and never marks an update as available.
        if(product == mySoftware && !string.IsNullOrEmpty(version))
        {
            if(GetComponent<Button>() != null)
            {
                GetComponent<Button>().interactable = true;
            }
            if(GetComponent<DrasavoUIImage>() != null)
            {
                GetComponent<DrasavoUIImage>().enabled = true;
            }
            if(GetComponent<TextButton>() != null)
            {
                GetComponent<TextButton>().targetGraphic.enabled = true;
            }
            if(GetComponent<TooltipTextObject>() != null)
            {
                GetComponent<TooltipTextObject>().highlightText = "Update available!";
            }
            updateAvailable = true;
        }
    }

    void SoftwareUpdateComplete(string product)
    {
        if(product == mySoftware)
        {
            if(GetComponent<Button>() != null)
            {
                GetComponent<Button>().interactable = false;
            }
            if(GetComponent<DrasavoUIImage>() != null)
            {
                GetComponent<DrasavoUIImage>().enabled = false;
            }
            if (GetComponent<TextButton>() != null)
            {
                GetComponent<TextButton>().targetGraphic.enabled = false;
            }
            if (GetComponent<TooltipTextObject>() != null)
            {
                GetComponent<TooltipTextObject>().highlightText = "No updates available";
            }
            updateAvailable = false;
        }
    }


    public void StartUpdate()
    {
        Debug.Log("Attempting update for software: " + mySoftware);
        // The launcher's own id is handled through the OpenURL component's link instead of the
        // update queue.
        if(mySoftware == "QuavobexLauncher")
        {
            GetComponent<OpenURL>().GoToURL();
        }
        else
        {
            UpdateManager.AddSoftware(mySoftware);
            // Cleared at once so Update hides the indicator on the next frame, without waiting for
            // a completion event.
            updateAvailable = false;
        }
    }

    private void ConfirmStartUpdate(bool confirm)
    {
        if (!confirm)
        {
            return;
        }
        UpdateManager.AddSoftware(mySoftware);
        updateAvailable = false;
    }
}
