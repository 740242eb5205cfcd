/*
 * Shows one pack card: art, name, version text and install, update, delete and purchase buttons,
 * all set in Initialize from PackAuthManager, InstallLocationManager, UpdateManager and
 * NetworkTest. Art comes from memory, from a local cache under persistentDataPath, or from a
 * download that also refreshes that cache. Static events from UpdateManager, PackImageQueue and
 * FilesManager keep the card current and are unsubscribed on disable or destroy. Clicks, the
 * delete prompt and a right-click menu queue installs, updates and deletes; once a delete
 * completes, Initialize runs again to redraw the card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;
using System;
using UnityEngine.EventSystems;

public class PackUI : MonoBehaviour, IPointerClickHandler
{
    PackInfo myInfo;

    public DrasavoText packName;
    public DrasavoText packVersion;

    public RawImage myPackArt;

    Launcher launcher;

    public GameObject packUpdateButton;
    public GameObject packDeleteButton;
    public GameObject packPurchaseButton;

    public void Initialize(PackInfo info)
    {
        try
        {
            myInfo = info;

            launcher = GameObject.FindGameObjectWithTag("Launcher").GetComponent<Launcher>();

            // The material is cloned so the greyscale value set below affects only this card, not
            // every RawImage sharing the asset.
            myPackArt.material = Instantiate(myPackArt.material);

            // Installed packs show in full colour (0), authenticated but not installed packs at
            // 0.75, and all others fully grey (1).
            float greyscale = 1f;
            if (InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name))
            {
                greyscale = 0f;
            }
            else if (PackAuthManager.PackAuthenticated(myInfo.Identifier))
            {
                greyscale = 0.75f;
            }
            myPackArt.material.SetFloat("_GrayscaleAmount", greyscale);

            var auth = PackAuthManager.ItemIsValid(myInfo.Identifier);

            if (info._packImage != null)
            {
                myPackArt.texture = info._packImage;
                myPackArt.color = Color.white;
            }
            else if (File.Exists(Application.persistentDataPath + "/PackImagesNew/" + info.Identifier + ".jpg"))
            {
                Texture2D tex = new Texture2D(4, 4);
                tex.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/PackImagesNew/" + info.Identifier + ".jpg"));
                tex.Apply();
                myPackArt.texture = tex;
                myPackArt.color = Color.white;

                PackImageQueue.OnFileSizeFound += PackImageSizeFound;
                PackImageQueue.instance.AddURLToTest(myInfo.Identifier);
            }
            else
                StartCoroutine(DownloadPackImage());

            packName.Text = info.Name;
            StartCoroutine(TextCheck());

            // Version text priority: custom packs show their creator, unauthorized packs a
            // purchase notice, otherwise the current version with a v prefix, or nothing when none
            // is known.
            if(info.Custom)
            {
                packVersion.Text = info.Creator;
            }
            else if(!auth)
            {
                packVersion.Text = "Pack not purchased!";
            }
            else if (!string.IsNullOrEmpty(launcher.GetCurrentVersion(myInfo.Identifier)))
            {
                packVersion.Text = "v" + launcher.GetCurrentVersion(myInfo.Identifier);
            }
            else
                packVersion.Text = "";

            // Delete is also offered when the pack folder exists even though the pack is not
            // reported as installed.
            packDeleteButton.SetActive(InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name) || Directory.Exists(InstallLocationManager.PackPath(myInfo.Identifier)));

            // Example: authenticated, installed, no update and online gives false; authenticated,
            // not installed and online gives true; any case while offline gives false.
            packUpdateButton.SetActive(PackAuthManager.PackAuthenticated(info.Identifier) && ((UpdateManager.UpdateAvailable(myInfo.Identifier) || !InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name)) && NetworkTest.connected));

            Debug.Log("Pack update button active: " + PackAuthManager.PackAuthenticated(info.Identifier) + " -- " + UpdateManager.UpdateAvailable(myInfo.Identifier) + " -- " + !InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name) + " -- " + NetworkTest.connected);

            // Allowed products get an install or update tooltip; other packs with a store URL get
            // a purchase button, shown only while not authenticated.
            if(PackAuthManager.GetAllowedProducts().ToList().Contains(myInfo.Identifier))
            {
                if(!InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name))
                {
                    packUpdateButton.GetComponent<TooltipTextObject>().highlightText = "Install pack";
                }
                else if(UpdateManager.UpdateAvailable(myInfo.Identifier))
                {
                    packUpdateButton.GetComponent<TooltipTextObject>().highlightText = "Update pack";
                }
            }
            else if(!string.IsNullOrEmpty(myInfo.StoreURL))
            {
                packPurchaseButton.GetComponent<OpenURL>().url = myInfo.StoreURL;
                packPurchaseButton.SetActive(!PackAuthManager.PackAuthenticated(info.Identifier));
            }

			UpdateManager.OnSoftwareUpdateAvailable += UpdateAvailable;
			UpdateManager.OnSoftwareUpdateComplete += UpdateComplete;
        }
        catch(Exception e)
        {
            Debug.Log("Pack UI error!");
            Debug.Log("Stack trace: " + e.StackTrace);
            Debug.Log("Pack info: " + info);
            Debug.Log("My pack art: " + myPackArt);
            Debug.Log("File exists? " + InstallLocationManager.PackPath(myInfo.Identifier) + info.Name + ".rwmeta --- " + File.Exists(InstallLocationManager.PackPath(myInfo.Identifier) + info.Name + ".rwmeta"));
            Debug.Log("Pack name text: " + packName);
            Debug.Log("Launcher: " + launcher);
            Debug.Log("Pack version: " + launcher.GetCurrentVersion(myInfo.Identifier));
            Debug.Log("Pack delete button: " + packDeleteButton);
            Debug.Log("Pack update button: " + packUpdateButton);
            Debug.Log("Pack purchase button: " + packPurchaseButton);
            throw e;
        }
        StartCoroutine(TestGreyscaleAmount());
    }

    IEnumerator TestGreyscaleAmount()
    {
        yield return new WaitForSeconds(2f);
    }

    void PackImageSizeFound(string identifier, long size)
    {
        // The event is static and shared by every card, so each card ignores identifiers other
        // than its own.
        if (identifier != myInfo.Identifier)
            return;

        try
        {
            FileInfo info = new FileInfo(Application.persistentDataPath + "/PackImagesNew/" + myInfo.Identifier + ".jpg");
            // A cached file whose length differs from the reported size is downloaded again; any
            // exception, such as a missing file, is ignored.
            if (size != info.Length)
                StartCoroutine(DownloadPackImage());
        }
        catch
        { }
    }

    IEnumerator DownloadPackImage()
    {
        String path = ("http://content.example/StoreContent/Pack%20Images%20Square/" + myInfo.Identifier + ".jpg").Replace(" ", "%20");
        Debug.Log("Downloading content: " + path);

        WWW www = new WWW(path);
        yield return www;
        // On error only the message is logged and the current art stays.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D tex = new Texture2D(4, 4);
            www.LoadImageIntoTexture(tex);
            tex.Apply();

            string saveDir = Application.dataPath + "/PackImagesNew/";
            saveDir = Application.persistentDataPath + "/PackImagesNew/";

            if (!Directory.Exists(saveDir))
                Directory.CreateDirectory(saveDir);

            // An older cached image is deleted before the new bytes are written, so the next
            // Initialize reads this one.
            if (File.Exists(saveDir + myInfo.Identifier + ".jpg"))
                File.Delete(saveDir + myInfo.Identifier + ".jpg");

            File.WriteAllBytes(saveDir + myInfo.Identifier + ".jpg", www.bytes);

            myPackArt.texture = tex;
            myPackArt.color = Color.white;
        }
    }

    IEnumerator TextCheck()
    {
        // Waits one frame so text layout has run and isTextTruncated reflects the rendered name.
        yield return null;
        if(packName.isTextTruncated)
        {
            packName.gameObject.AddComponent<TooltipTextObject>().highlightText = packName.text;
            // Raycast target is enabled so hovering the name reaches the added tooltip.
            packName.raycastTarget = true;
        }
    }

    public PackInfo MyPack
    {
        get
        {
            return myInfo;
        }
    }

    void OnDisable()
    {
        // Unsubscribes when disabled as well as destroyed, so hidden cards stop reacting; removing
        // a handler that was never added has no effect.
        OnDestroy();
    }

	void OnDestroy()
	{
		UpdateManager.OnSoftwareUpdateAvailable -= UpdateAvailable;
		UpdateManager.OnSoftwareUpdateComplete -= UpdateComplete;
        PackImageQueue.OnFileSizeFound -= PackImageSizeFound;
        FilesManager.OnContentDeleted -= ContentDeleted;
	}

    void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
            if(myPackArt != null)
            {
                // On regaining focus, _EffectAmount is set to 0 for installed packs and 1
                // otherwise.
                myPackArt.material.SetFloat("_EffectAmount", InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name) ? 0 : 1);
            }
        }
    }

    void UpdateAvailable(string software, string version)
    {
        if(software == myInfo.Identifier)
        {
            // Same rule as the update button in Initialize.
            packUpdateButton.SetActive(PackAuthManager.PackAuthenticated(myInfo.Identifier) && ((UpdateManager.UpdateAvailable(myInfo.Identifier) || !InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name)) && NetworkTest.connected));
        }
    }

    void UpdateComplete(string software)
    {
        if (software == myInfo.Identifier)
        {
            Debug.Log("Update complete called!");
            // The version is written here without the v prefix used in Initialize.
            packVersion.text = launcher.GetCurrentVersion(myInfo.Identifier);
            packDeleteButton.SetActive(InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name));
            // Unlike Initialize, this rule does not check NetworkTest.connected.
            packUpdateButton.SetActive((UpdateManager.UpdateAvailable(myInfo.Identifier) || !InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name)) && PackAuthManager.PackAuthenticated(software));
            if (myPackArt != null)
            {
                myPackArt.material = Instantiate(myPackArt.material);
                myPackArt.material.SetFloat("_EffectAmount", InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name) ? 0 : 1);
            }
        }
    }

    public void Install()
    {
        // Custom packs are never installed or updated from here.
        if (myInfo.Custom)
            return;

        if (!InstallLocationManager.PackInstalled(myInfo.Identifier, myInfo.Name))
        {
            if (!Directory.Exists(InstallLocationManager.PackPath(myInfo.Identifier)))
            {
                Directory.CreateDirectory(InstallLocationManager.PackPath(myInfo.Identifier));
            }

            // The pack folder is created before the install is queued.
            UpdateManager.AddSoftwareToInstall(myInfo.Identifier);
        }
        else if (UpdateManager.UpdateAvailable(myInfo.Identifier))
        {
            UpdateManager.AddSoftware(myInfo.Identifier);
        }
        else
        {
            PromptManager.TempPrompt("No updates available for this pack", 1f);
        }

        // Hidden after every non-custom call, including the no-update prompt, until an update
        // event shows it again.
        packUpdateButton.SetActive(false);
    }

	void ConfirmStartUpdate(bool val)
	{
        
	}

    public void DeletePack()
    {
        PromptManager.YesNoPrompt("Would you like to delete " + myInfo.Name + "?", ConfirmDelete);
    }

    void ConfirmDelete(bool confirm)
    {
        if(confirm)
        {
            // Subscribes before the threaded delete starts so its completion event is not missed.
            FilesManager.OnContentDeleted += ContentDeleted;
            FilesManager.DeleteContentThreaded(myInfo.Identifier);
            UpdateManager.OnSoftwareUpdateComplete -= UpdateComplete;
        }
    }

    void ContentDeleted(string content)
    {
        // Once its own pack is deleted, the card unsubscribes and reruns Initialize to redraw
        // text, buttons and greyscale.
        if(content == myInfo.Identifier && gameObject != null)
        {
            FilesManager.OnContentDeleted -= ContentDeleted;
            Initialize(myInfo);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Single clicks act only on authenticated packs that are not installed; a left click
        // installs, a right click opens a menu.
        if (!PackAuthManager.PackAuthenticated(MyPack.Identifier))
            return;

        if (InstallLocationManager.PackInstalled(MyPack.Identifier, MyPack.Name))
            return;

        if(eventData.clickCount == 1)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                RightClickMenu2 menu = UIUtilities.RightClickMenu();
                menu.SetCustomButton("Download in browser", new RightClickProperty("Direct download"));
                // The handler sits on a static event, so it is removed either when an entry is
                // pressed or when the menu closes.
                RightClickButton2.OnButtonPressed += RCMPressed;
                menu.OnMenuClosed += RCMClosed;
            }
            else if (eventData.button == PointerEventData.InputButton.Left)
            {
                Install();
            }
        }
    }

    void RCMClosed()
    {
        RightClickButton2.OnButtonPressed -= RCMPressed;
    }

    void RCMPressed(RightClickProperty p)
    {
        if(p.Command == "Direct download")
        {
            // Opens the launcher's builds URL for this pack with the operating system's default
            // handler.
            System.Diagnostics.Process.Start(launcher.BuildsDirectoryURL[myInfo.Identifier]);
        }

        RightClickButton2.OnButtonPressed -= RCMPressed;
    }
}
