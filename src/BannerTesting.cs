/*
 * Lets admin users preview a banner from local disk. The launcher folder's Banner.txt names a
 * media file in that folder, which is shown as an image or played as a video. The check reruns
 * each time the application regains focus, so editing Banner.txt and switching back updates the
 * preview.
 */
using System;
using System.IO;
using UnityEngine;
using MHLab.PATCH;
using UnityEngine.UI;
using UnityEngine.Video;

public class BannerTesting : MonoBehaviour
{
    public GameObject blackFridayBannerImg;
    public DrasavoUIRawImage bannerImg;
    public GameObject blackFridayBannerVid;
    public VideoPlayer player;

    // Start is called before the first frame update
    void Start()
    {
        TestBanner();
    }
    
    void BannerFileCheck()
    {        
        try
        {
            if(!FilesManager.FileExists(InstallLocationManager.LauncherPath+"/Banner.txt"))
            {
                // Creates an empty Banner.txt when it is missing, and Dispose releases the file
                // handle before the read in TestBanner. Any error here is swallowed.
                File.Create(InstallLocationManager.LauncherPath+"/Banner.txt").Dispose();
            }
        }
        catch{}
    }

    void TestBanner()
    {
        if(!AccountManager.AdminUser)
        {
            return;
        }

        BannerFileCheck();

        // Both banners are hidden first, so an empty Banner.txt or one naming a missing file
        // leaves nothing shown.
        blackFridayBannerImg.SetActive(false);
        blackFridayBannerVid.SetActive(false);

        try
        {
            string setBanner = File.ReadAllText(InstallLocationManager.LauncherPath+"/Banner.txt");

            if(File.Exists(InstallLocationManager.LauncherPath+"/"+setBanner))
            {
                SetBanner(InstallLocationManager.LauncherPath+"/"+setBanner);
            }
        }
        catch{}
    }
    
    void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
            TestBanner();
        }
    }

    void SetBanner(string file)
    {
        string[] nameParts = Path.GetFileName(file).Split('.');
        // A name with more than one dot, such as "a.b.png", is rejected. The extension is compared
        // in lower case.
        if(nameParts.Length != 2)
            return;
        string extension = nameParts[1].ToLower();

        if(extension == "jpg" || extension == "png")
        {
            Texture2D tex = new Texture2D(2,2);
            tex.LoadImage(File.ReadAllBytes(file));
            bannerImg.texture = tex;
            blackFridayBannerImg.SetActive(true);
        }
        else if(extension == "mp4" || extension == "webm")
        {
            player.url = "file://"+file;
            player.Play();
            blackFridayBannerVid.SetActive(true);
        }
    }
}
