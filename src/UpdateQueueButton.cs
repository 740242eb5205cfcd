/*
 * Fills one entry in the update queue: its image, an installing or updating label, the version and
 * a cancel option. Initialize uses a built-in pack record and texture for a few fixed ids and
 * looks every other id up in the pack catalogue. The image then comes from the pack record, from a
 * local cache, or from a download that also fills that cache. The entry subscribes to the
 * update-started event to hide cancel once its item begins, and unsubscribes when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UpdateQueueButton : MonoBehaviour
{
    PackInfo pack;
    public DrasavoUIRawImage image;
    public DrasavoText versionText;
    public GameObject updatingText;
    public GameObject installingText;
    public GameObject cancelText;
    /// <summary>
    /// The software id passed to Initialize; it is compared with started events and used as the key
    /// into availableUpdates.
    /// </summary>
    string myID;

    public void Initialize(string ID, string version)
    {
        Debug.Log("Initializing");
        myID = ID;
        if(ID == "LauncherPatcher")
        {
            pack = new PackInfo("LauncherPatcher", "", "MastersLauncherPatcherToolkit", false, null);
            image.texture = Resources.Load("Textures/LauncherPatcher") as Texture2D;
        }
        else if(ID == "MastersToolkit")
        {
            pack = new PackInfo("MastersTookit", "", "MastersToolkit", false, null);
            image.texture = Resources.Load("Textures/Masters toolkit") as Texture2D;
        }
        else if(ID == "MastersToolkitTest")
        {
            pack = new PackInfo("MastersTookitTest", "", "MastersToolkitTest", false, null);
            image.texture = Resources.Load("Textures/Beta version") as Texture2D;
        }
        else if(ID == "MTTouchClient")
        {
            pack = new PackInfo("MTTouchClient", "", "MTTouchClient", false, null);
            image.texture = Resources.Load("Textures/MT Touch Client") as Texture2D;
        }
        else if(ID == "Arkencore")
        {
            pack = new PackInfo("Arkencore", "Quavobex", "Arkencore", false, null);
            image.texture = Resources.Load("Textures/Arkencore") as Texture2D;
        }
        else
        {
            pack = PackInfoManager.instance.GetPackForIdentifier(ID);
            if(pack == null)
            {
                // An unknown id skips the rest of Initialize, leaving no image, default labels and
                // no started-event subscription.
                return;
            }
            // The image already on the pack record is used only for packs from one fixed creator;
            // otherwise the cached JPG is tried, then a download.
            if (pack.Creator == "Quavobex" && pack._packImage != null)
            {
                image.texture = pack._packImage;
                image.color = Color.white;
            }
            else if (System.IO.File.Exists(Application.dataPath + "/PackImagesNew/" + pack.Identifier + ".jpg"))
            {
                // The 4 by 4 size is a placeholder; LoadImage resizes the texture to the image it
                // decodes.
                Texture2D tex = new Texture2D(4, 4);
                tex.LoadImage(System.IO.File.ReadAllBytes(Application.dataPath + "/PackImagesNew/" + pack.Identifier + ".jpg"));
                tex.Apply();
                image.texture = tex;
                image.color = Color.white;
            }
            else
            {
                StartCoroutine(DownloadPackImage());
            }
        }

        

        // The version string "install" marks a fresh install, which shows no version; any other
        // value is the patch version being applied.
        if (version != "install")
        {
            Debug.Log("SETTING VERSION TEXT: " + version);
            versionText.Text = version;
            updatingText.SetActive(true);
            installingText.SetActive(false);
        }
        else
        {
            installingText.SetActive(true);
            updatingText.SetActive(false);
        }

        UpdateManager.OnSoftwareUpdateStarted += UpdateStarted;
        Debug.Log("Update started subscribed");
    }

    IEnumerator DownloadPackImage()
    {
        // Spaces in the identifier are escaped as %20 so they form a valid URL path.
        string url = ("http://content-server.example/StoreContent/Pack%20Images%20Square/" + pack.Identifier + ".jpg").Replace(" ", "%20");
            WWW www = new WWW(url);
            yield return www;
            // On error the entry keeps its current texture and only logs the error.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                Texture2D tex = new Texture2D(4, 4);
                www.LoadImageIntoTexture(tex);
                tex.Apply();
                if (!System.IO.Directory.Exists(Application.dataPath + "/PackImagesNew/"))
                {
                    System.IO.Directory.CreateDirectory(Application.dataPath + "/PackImagesNew/");
                }
                // Saved as a JPG named after the pack identifier, so the next Initialize for this
                // pack takes the cache branch.
                System.IO.File.WriteAllBytes(Application.dataPath + "/PackImagesNew/" + pack.Identifier + ".jpg", tex.EncodeToJPG());

                image.texture = tex;
            }
    }

    void UpdateStarted(string update)
    {
        Debug.Log("----Update started; " + update);
        // Started events arrive for every item, so only a match on this entry's id hides its
        // cancel option.
        if(update == myID)
        {
            cancelText.SetActive(false);
        }
    }

    void Update()
    {
        // Text shorter than 3 characters, such as an empty label on an install entry, counts as
        // unset and is filled from availableUpdates by myID once that key is present.
        if(versionText.Text.Length < 3 && UpdateManager.availableUpdates.ContainsKey(myID))
        {
            versionText.Text = UpdateManager.availableUpdates[myID];
        }
    }

    private void OnDestroy()
    {
        // The started event outlives this entry, so the handler is removed to stop calls reaching
        // a destroyed object.
        UpdateManager.OnSoftwareUpdateStarted -= UpdateStarted;
    }

    public void Cancel()
    {
        // Removes the pack's Identifier from the update queue; if the manager then raises its
        // cancelled event, UpdateQueue destroys this entry.
        UpdateManager.RemoveSoftware(pack.Identifier);
    }
}
