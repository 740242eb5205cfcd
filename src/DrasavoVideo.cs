/*
 * Keeps a video's bytes and its source path for serialization. The cached path and the loaded-maps
 * list are not serialized. Loading from a path happens only once: after _originalFile is set,
 * further path loads are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

[Serializable]
public class DrasavoVideo
{
    public DrasavoVideo()
    {}

    // Properties

    [NonSerialized] private string _file;
    public string VideoPath
    {
        get { return _file; }
    }

    private byte[] _rawFile;

    private string _originalFile;

    // Methods

    public void SetVideo(string videoPath)
    {
        Debug.Log("Setting video for path: " + videoPath);
        
        // After _originalFile is set, by an earlier load or by SetVideoPath, this call does
        // nothing.
        if (string.IsNullOrEmpty(_originalFile))
        {
            FileInfo videoInfo = new FileInfo(videoPath);
            // A file over 2,000,000,000 bytes alerts the user and stores nothing.
            if (videoInfo.Length > 2000000000)
            {
                PromptManager.AlertPrompt("There is a 2gb file size limit on video files");
                return;
            }

            _originalFile = videoPath;
            _rawFile = File.ReadAllBytes(videoPath);
        }
    }

    public void SetVideoPath(string path)
    {
        _originalFile = path;
    }

    public string OriginalPath
    {
        get { return _originalFile; }
    }

    public void SetVideo(byte[] raw)
    {
        _rawFile = raw;
    }

    [NonSerialized] private List<int> loadedMaps;


    public byte[] LoadVideoRAW()
    {
        return _rawFile;
    }
}
