/*
 * Shows a remotely configured banner. At start a text descriptor is downloaded and split on '|'
 * into a banner name, a local file name, a type, a source URL and a click-through link. Unless the
 * config file marks that banner name as dismissed, the media is fetched once into the persistent
 * data path. It is then shown either on a video player or as a raw image. Closing it through the
 * prompt or the right-click menu writes false under "Banner-" plus the name, so that banner stays
 * hidden on later runs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

public class BannerManager : MonoBehaviour
{
    public GameObject bannerObjImg;
    public GameObject bannerObjVideo;
    string bannerName;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetBannerState());
    }

    IEnumerator GetBannerState()
    {
        UnityWebRequest bannerFile = new UnityWebRequest("https://www.dropbox.com/scl/fi/FILE_ID/BannerState.txt?rlkey=SHARE_KEY&dl=1");
        bannerFile.downloadHandler = new DownloadHandlerBuffer();
        bannerFile.SendWebRequest();

        // Polls once per frame until the request finishes. A request error, empty text or any
        // field count other than five abandons the banner without showing anything.
        while(!bannerFile.isDone)
        {
            yield return null;
        }

        if(!string.IsNullOrEmpty(bannerFile.error))
            yield break;

        if(string.IsNullOrEmpty(bannerFile.downloadHandler.text))
            yield break;

        string[] fields = bannerFile.downloadHandler.text.Split('|');
        if(fields.Length != 5)
            yield break;

        bannerName = fields[0];
        string fileType = fields[1];
        string type = fields[2];
        string path = fields[3];
        string url = fields[4];

        // The banner is shown only when this lookup returns true, and ConfirmCloseBanner writes
        // false under the same key.
        if(!ConfigFileManager.GetVariable("Banner-"+bannerName,true))
            yield break;

        // Only "V" selects video; any other type value takes the image path.
        if(type == "V")
            StartCoroutine(SetBannerVideo(fileType,path,url));
        else
            StartCoroutine(SetBannerImage(fileType,path,url));
    }

    public void CloseBanner()
    {
        PromptManager.YesNoPrompt("Closing this banner will hide it forever.\nWould you like to close it?",ConfirmCloseBanner);
    }

    void ConfirmCloseBanner(bool confirm)
    {
        if(!confirm)
            return;

        ConfigFileManager.SetConfigVariable("Banner-"+bannerName,false);
        bannerObjImg.SetActive(false);
        bannerObjVideo.SetActive(false);
    }

    IEnumerator SetBannerVideo(string fileName,string path,string url)
    {
        // The download is skipped when a file with this name already exists, so new banner content
        // needs a new file name before it is fetched again.
        if(!File.Exists(Application.persistentDataPath+"/"+fileName))
        {
            UnityWebRequest banner = new UnityWebRequest(path);
            banner.downloadHandler = new DownloadHandlerBuffer();
            banner.SendWebRequest();

            while(!banner.isDone)
            {
                yield return null;
            }

            if(banner.downloadHandler.data == null || !string.IsNullOrEmpty(banner.error))
                yield break;

            if(banner.downloadHandler.data.Length == 0)
                yield break;

            File.WriteAllBytes(Application.persistentDataPath+"/"+fileName,banner.downloadHandler.data);
        }


        // Plays the cached local copy through a file URL rather than streaming from the source
        // path.
        bannerObjVideo.GetComponent<VideoPlayer>().url = "file://"+Application.persistentDataPath+"/"+fileName;
        bannerObjVideo.GetComponent<VideoPlayer>().Play();
        bannerObjVideo.GetComponent<OpenURL>().url = url;
        bannerObjVideo.SetActive(true);
    }

    IEnumerator SetBannerImage(string fileName,string path,string url)
    {
        if(!File.Exists(Application.persistentDataPath+"/"+fileName))
        {
            UnityWebRequest banner = new UnityWebRequest(path);
            banner.downloadHandler = new DownloadHandlerBuffer();
            banner.SendWebRequest();

            while(!banner.isDone)
            {
                yield return null;
            }

            if(banner.downloadHandler.data == null || !string.IsNullOrEmpty(banner.error))
                yield break;

            if(banner.downloadHandler.data.Length == 0)
                yield break;

            File.WriteAllBytes(Application.persistentDataPath+"/"+fileName,banner.downloadHandler.data);
        }

        // LoadImage replaces the initial 4x4 size with the decoded image's dimensions.
        Texture2D tex = new Texture2D(4,4);
        tex.LoadImage(File.ReadAllBytes(Application.persistentDataPath+"/"+fileName));
        bannerObjImg.GetComponent<RawImage>().texture = tex;
        bannerObjImg.GetComponent<OpenURL>().url = url;
        bannerObjImg.SetActive(true);
    }

    public void BannerRightclicked(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if(eventData.button != UnityEngine.EventSystems.PointerEventData.InputButton.Right)
            return;

        RightClickMenu2 menu = UIUtilities.RightClickMenu();
        menu.SetCustomButton("Go to banner link",new RightClickProperty("Activate Banner"));
        menu.SetCustomButton("Don't show this banner again",new RightClickProperty("Hide Banner"));
        // The handler is subscribed each time the menu opens and is removed in
        // ProcessRightClickCommand after whichever command arrives.
        RightClickButton2.OnButtonPressed += ProcessRightClickCommand;
    }

    void ProcessRightClickCommand(RightClickProperty prop)
    {
        if(prop.Command == "Activate Banner")
        {
            // The image banner takes priority when both are active, and only the active banner's
            // link is opened.
            if(bannerObjImg.activeSelf)
                bannerObjImg.GetComponent<OpenURL>().GoToURL();
            else if(bannerObjVideo.activeSelf)
                bannerObjVideo.GetComponent<OpenURL>().GoToURL();
        }
        else if(prop.Command == "Hide Banner")
        {
            // Hiding still goes through the confirmation prompt before anything is written.
            CloseBanner();
        }

        RightClickButton2.OnButtonPressed -= ProcessRightClickCommand;
    }
}
