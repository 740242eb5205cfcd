/*
 * Pressing Space downloads every URL listed, one per line, in a text asset. Each image is
 * re-encoded as JPEG and saved into a fixed local folder under a running number. A HEAD request
 * first reads Content-Length so progress can be logged as bytes received out of the total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadAllPackImages : MonoBehaviour
{
    public TextAsset files;


    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(DownloadFiles());
        }
    }

    IEnumerator DownloadFiles()
    {
        string folder = "E:\\QUAVOBEX_PATCH\\_PACK IMAGES\\Square";

        string[] testFiles = files.text.Split('\n');
        int imgCount = 0;
        foreach(string testFile in testFiles)
        {
            string downloadLocation = testFile;
            Debug.Log("Downloading content: "+downloadLocation);
            UnityWebRequest head = UnityWebRequest.Head(testFile);
            yield return head.SendWebRequest();
            string responseHeader = head.GetResponseHeader("Content-Length");
            head.Dispose();

            WWW www = new WWW(downloadLocation);
            while(!www.isDone)
            {
                Debug.Log("Download state: "+www.bytesDownloaded+"/"+responseHeader+" -- "+www.progress);
                yield return null;
            }
            yield return www;

            Debug.Log("Download state: "+www.bytesDownloaded+"/"+responseHeader+" -- "+www.progress);

            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                Texture2D tex = new Texture2D(4,4);
                www.LoadImageIntoTexture(tex);
                tex.Apply();

                // The post-increment names files 0.jpg, 1.jpg and so on, in the order of
                // successful downloads. Failed URLs do not use up a number.
                File.WriteAllBytes(folder+"/"+imgCount+++".jpg",tex.EncodeToJPG());
                // The texture is destroyed on every iteration because Unity textures are not freed
                // by garbage collection.
                Destroy(tex);

                Debug.Log("Download complete!");
                yield return null;
            }            
        }
        Debug.Log("All downloads complete! :D");
    }
}
