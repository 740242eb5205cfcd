/*
 * Sizes a RawImage to cover its parent at a fixed 16:9 aspect ratio, and can swap its texture
 * among the image files in the BackgroundImages folder under Application.dataPath. Start keeps the
 * scene-assigned texture in baseImage, which serves as slot -1 in a cycle through the folder's
 * files by index. NextBGImage and PrevBGImage move that index and reload the chosen file from disk
 * each time. Update resizes the rect every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundImageScale : RawImage
{
    private RectTransform myRect;
    private float imageRatio = 16f / 9f;
    /// <summary>
    /// Index into the folder's file list, with -1 meaning the scene's original texture.
    /// </summary>
    private int currentBGImage = -1;
    public Texture2D baseImage;

    protected override void Start()
    {
        baseImage = texture as Texture2D;
        myRect = GetComponent<RectTransform>();
        base.Start();
    }

    private void Update()
    {
        // A screen narrower than 16:9 keeps the parent's height and overflows sideways; otherwise
        // it keeps the parent's width and overflows vertically. For example, a parent height of
        // 900 on a 4:3 screen gives a width of 1600.
        if ((float)Screen.width/ (float)Screen.height < imageRatio) {
            myRect.sizeDelta = new Vector2(((RectTransform)transform.parent).sizeDelta.y * (imageRatio), ((RectTransform)transform.parent).sizeDelta.y);
        }
        else
        {
            myRect.sizeDelta = new Vector2(((RectTransform)transform.parent).sizeDelta.x, ((RectTransform)transform.parent).sizeDelta.x / (imageRatio));
        }
    }

    private void NextBGImage()
    {

        Debug.Log("Path exists: " + FilesManager.DirectoryExists(Application.dataPath + "/BackgroundImages"));
        if (FilesManager.DirectoryExists(Application.dataPath + "/BackgroundImages"))
        {
         
            List<string> files = FilesManager.GetFiles(Application.dataPath + "/BackgroundImages").ToList();
            Debug.Log("File count: " + files.Count);

            if (files.Count > 0)
            {
                // With three files the index steps -1, 0, 1, 2 and then back to -1; with no files
                // it stays where it is.
                currentBGImage++;

                if (currentBGImage >= files.Count)
                {
                    currentBGImage = -1;
                }
            }

            Debug.Log("Current BG image no.: " + currentBGImage);

            if (currentBGImage == -1)
            {
                Debug.Log("Setting image as base");
                texture = baseImage;
            }
            else
            {
                Debug.Log("Setting image as loaded texture");
                // LoadImage replaces the 4x4 starting size with the decoded image's own
                // dimensions.
                Texture2D tex = new Texture2D(4, 4);
                tex.LoadImage(System.IO.File.ReadAllBytes(files[currentBGImage]));
                texture = tex;
            }
        }
    }

    private void PrevBGImage()
    {

        Debug.Log("Path exists: " + FilesManager.DirectoryExists(Application.dataPath + "/BackgroundImages"));
        if (FilesManager.DirectoryExists(Application.dataPath + "/BackgroundImages"))
        {

            List<string> files = FilesManager.GetFiles(Application.dataPath + "/BackgroundImages").ToList();
            Debug.Log("File count: " + files.Count);

            if (files.Count > 0)
            {
                currentBGImage--;

                // Stepping back from -1 wraps to the last file, so with three files the order is
                // -1, 2, 1, 0, -1.
                if (currentBGImage <= -2)
                {
                    currentBGImage = files.Count - 1;
                }
            }

            Debug.Log("Current BG image no.: " + currentBGImage);

            if (currentBGImage == -1)
            {
                Debug.Log("Setting image as base");
                texture = baseImage;
            }
            else
            {
                Debug.Log("Setting image as loaded texture");
                Texture2D tex = new Texture2D(4, 4);
                tex.LoadImage(System.IO.File.ReadAllBytes(files[currentBGImage]));
                texture = tex;
            }
        }
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
    }
}
