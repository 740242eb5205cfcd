/*
 * Groups background tracks into a named preset with pack, creator, picture and volume settings,
 * and passes pack and creator changes down to every track. UpdatePaths rewrites each track's file
 * path into a Packs folder built from the current creator and pack, so it belongs after SetPack
 * and SetCreator. Equality and hashing use name, pack, creator and track count. The runtime volume
 * and playing flag are not saved, and are reset when a preset is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

[Serializable]
public class AmbiencePreset : LinkableContent
{
    string _name;
    string _pack;
    string _creator;

    List<ContentItem> _tracks;
    DrasavoImage _image;

    /// <summary>
    /// The volume saved with the preset; Volume instead reports _currentVolume, which no code in
    /// this class moves away from 1.
    /// </summary>
    float _defaultVolume = 1.0f;

    [NonSerialized]
    float _currentVolume = 1.0f;
    [NonSerialized]
    bool _playing = true;

    public AmbiencePreset(string name)
    {
        _name = name;
        _pack = "";
        _creator = "";
        _tracks = new List<ContentItem>();
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public DrasavoImage AmbienceImage { get { return _image; } }
    public List<ContentItem> AllTracks { get { return _tracks; } }
    public float DefaultVolume { get { return _defaultVolume; } }
    public float Volume { get { return _currentVolume; } }

    public void SetName(string name) { _name = name; }
    /// <summary>
    /// Each track is given the same pack so its own data agrees with the preset's.
    /// </summary>
    public void SetPack(string pack)
    {
        _pack = pack;
        foreach (ContentItem tr in _tracks)
        {
            tr.As<AmbienceTrack>().SetPack(pack);

        }
    }
    public void SetCreator(string creator)
    {
        _creator = creator;
        foreach (ContentItem tr in _tracks)
        {
            tr.As<AmbienceTrack>().SetCreator(creator);

        }
    }

    /// <summary>
    /// Replaces every occurrence of either source folder prefix in each path with Packs/ followed
    /// by creator and pack, with no separator between them, and leaves out the creator for one
    /// specific creator value. For creator X and pack Forest, MyAssets/rain.ogg becomes
    /// Packs/XForest/rain.ogg.
    /// </summary>
    public void UpdatePaths()
    {
        foreach (ContentItem tr in _tracks)
        {
            tr.SetFilePath(tr.FilePath.Replace("MyAssets/", "Packs/" + (_creator == "Quavobex" ? "" : _creator) + _pack + "/"));
            tr.SetFilePath(tr.FilePath.Replace("QuavobexArkencore/", "Packs/" + (_creator == "Quavobex" ? "" : _creator) + _pack + "/"));
        }
    }

    public void SetAmbienceImage(DrasavoImage image) { _image = image; }
    public void SetDefaultVolume(float volume) { _defaultVolume = volume; }
    public void SetPlaying(bool playing) { _playing = playing; }
    public bool Playing { get { return _playing; } }

    /// <summary>
    /// Encodes the texture as PNG and stores those bytes in a new DrasavoImage, replacing any earlier
    /// picture.
    /// </summary>
    public void SetAmbienceImage(UnityEngine.Texture2D image)
    {
        DrasavoImage im = new DrasavoImage();
        im.SetTexRAW(image.EncodeToPNG(), -1, -1, UnityEngine.TextureFormat.ARGB32);
        SetAmbienceImage(im);
    }
    public override string ToString()
    {
        return string.Format("Amb preset: {0} - {1}, {2}", _name, _pack, _creator);
    }

    /// <summary>
    /// Casting to object in the null test stops it from recursing into this operator. Track
    /// contents are not compared, so presets with the same name, pack, creator and number of tracks
    /// count as equal even if the tracks differ.
    /// </summary>
    public static bool operator ==(AmbiencePreset s1, AmbiencePreset s2)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(s1, s2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)s1 == null) || ((object)s2 == null))
        {
            return false;
        }

        // Return true if the fields match:
        return s1._name == s2._name && s1._pack == s2._pack && s1._creator == s2._creator && s1._tracks.Count == s2._tracks.Count;
    }

    public static bool operator !=(AmbiencePreset s1, AmbiencePreset s2)
    {
        return !(s1 == s2);
    }

    /// <summary>
    /// The exact runtime type must match, so an instance of a derived type never equals a plain
    /// preset here.
    /// </summary>
    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null || obj.GetType() != GetType())
        {
            return false;
        }

        // Return true if the fields match:
        return this == (AmbiencePreset)obj;
    }

    /// <summary>
    /// Built from the same fields that == compares, so equal presets hash alike; renaming,
    /// repacking or adding a track changes the hash.
    /// </summary>
    public override int GetHashCode()
    {
        return (_name + _pack + _creator + _tracks.Count).GetHashCode();
    }

    /// <summary>
    /// Deserialization skips constructors and field initializers, so without this the unsaved
    /// volume would be 0 and playing false. The default volume set here is only a fallback and is
    /// overwritten when the saved data holds it.
    /// </summary>
    [OnDeserializing]
    void FixContent(StreamingContext context)
    {
        _currentVolume = 1f;
        _defaultVolume = 1f;
        _playing = true;
    }
}
