/*
 * Wraps a DrasavoVideo for a map tile. Every constructor creates an empty video, so
 * SetVideo(string) has an object to pass the address to. SetVideo(DrasavoVideo) replaces that
 * object outright.
 */
using UnityEngine;

[System.Serializable]
public class DrasavoMapVideoTile : DrasavoMapTileBase
{
    DrasavoVideo _video;
    float _rotation;
    SVector3 _size;
    bool _muteAudio;
    bool _loop;

    public DrasavoMapVideoTile()
    {
        _video = new DrasavoVideo();
    }

    public DrasavoMapVideoTile(PresetTile tile) : base(tile)
    {
        _video = new DrasavoVideo();
    }

    public DrasavoMapVideoTile(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
        _video = new DrasavoVideo();
    }

    public override void SetAllVariables()
    {
    }

    public void SetVideo(string url)
    {
        _video.SetVideo(url);
    }

    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }

    public DrasavoVideo Video
    {
        get => _video;
    }

    /// <summary>
    /// Swaps in the given instance, so whatever was set on the old one is no longer used.
    /// </summary>
    public void SetVideo(DrasavoVideo video)
    {
        _video = video;
    }
}
