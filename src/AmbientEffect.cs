/*
 * Holds a named sound effect made of several audio tracks, each carrying raw bytes and an optional
 * decoded clip, along with pack, creator, category and tags. Tracks are looked up by name, taking
 * the first match, or by index. Unknown names and indexes past the end give null, a one-byte array
 * or the first clip rather than an exception. Adding a track raises OnTrackAdded, and setting
 * clips by name raises the stored duration. Identity rests on name, pack, creator and a numeric ID
 * that is random at creation or copied from a SoundEffect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

[Serializable]
public class AmbientEffect
{
    string _name;
    string _pack;
    string _creator;
    string _category;
    List<string> _tags;
    List<AudioTrack> _tracks;
    float _duration;
    int _uID;

    /// <summary>
    /// The backing field is not saved, so after loading the event has no subscribers; the null
    /// checks in AddTrack allow for that.
    /// </summary>
    [field: NonSerialized]
    public event DrasavoAudioTrackEvent OnTrackAdded;

    public AmbientEffect(string name, string pack, string creator)
    {
        _name = name;
        _creator = creator;
        _category = "Uncategorised";
        _pack = pack;
        _tracks = new List<AudioTrack>();
        _tags = new List<string>();
        // With int bounds Random.Range excludes the maximum, so IDs run from 0 to 999999.
        _uID = UnityEngine.Random.Range(0, 1000000);
    }

    /// <summary>
    /// Copies identity and tracks from a SoundEffect and keeps its UID, so effects built from the
    /// same SoundEffect compare equal. The category always starts as Uncategorised.
    /// </summary>
    public AmbientEffect(SoundEffect effect)
    {
        _name = effect.Name;
        _pack = effect.Pack;
        _creator = effect.Creator;
        _category = "Uncategorised";
        _tracks = new List<AudioTrack>();
        for (int i = 0; i < effect.NoOfTracks; i++)
        {
            _tracks.Add(effect.GetTrackForNumber(i));
        }
        _tags = effect.Tags;
        _uID = effect.UID;

    }

    public string Category { get { return _category; } }
    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public float Duration { get { return _duration; } }

    /// <summary>
    /// Passes the query through the same Utilities.CapitalizeFirstLetter call that SetTags applies
    /// when storing, so both sides are normalized alike; the comparison is otherwise exact.
    /// </summary>
    public bool HasTag(string tag) { return _tags.Contains(Utilities.CapitalizeFirstLetter(tag)); }
    public List<string> Tags { get { return _tags; } }
    public int NoOfTracks { get { return _tracks.Count; } }
    public int UID { get { return _uID; } }

    public void SetName(string name) { _name = name; }
    public void SetPack(string pack) { _pack = pack; }
    public void SetCreator(string creator) { _creator = creator; }
    public void SetCategory(string category) { _category = category; }

    /// <summary>
    /// Replaces all earlier tags. Each tag is trimmed of space characters only, then normalized,
    /// and duplicates are kept.
    /// </summary>
    public void SetTags(string[] tags)
    {
        _tags = new List<string>();
        foreach (string str in tags)
            _tags.Add(Utilities.CapitalizeFirstLetter(str.Trim(' ')));
    }

    /// <summary>
    /// Unlike the name-based overload, this adds the track without checking whether one with the
    /// same name already exists.
    /// </summary>
    public void AddTrack(AudioTrack track)
    {
        _tracks.Add(track);
        if (OnTrackAdded != null)
        {
            OnTrackAdded(track);
        }
    }

    /// <summary>
    /// If a track with this name already exists, nothing is added and no event fires.
    /// </summary>
    public void AddTrack(string trackName, string originalFile, byte[] rawData)
    {
        if (!AudioTrackExists(trackName))
        {
            AudioTrack track = new AudioTrack(_name, trackName, originalFile, rawData);
            _tracks.Add(track);
            if (OnTrackAdded != null)
            {
                OnTrackAdded(track);
            }
        }
    }

    public void RemoveAudioClips()
    {
        foreach (AudioTrack track in _tracks)
        {
            track.RemoveAudioClip();
        }
    }
    public bool AudioTrackExists(string trackName)
    {
        foreach (AudioTrack track in _tracks)
        {
            if (track.Name == trackName) return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the first matching track's bytes. An unknown name gives a new one-byte array rather
    /// than null, and the index overload does the same for an index past the end.
    /// </summary>
    public byte[] GetRAWForTrack(string trackName)
    {
        foreach (AudioTrack track in _tracks)
        {
            if (track.Name == trackName) return track.ClipRAW;
        }
        return new byte[1];
    }
    public byte[] GetRAWForTrack(int track)
    {
        if (track >= _tracks.Count) return new byte[1];
        return _tracks[track].ClipRAW;
    }

    public List<string> GetTrackNames()
    {
        List<string> names = new List<string>();
        foreach (AudioTrack track in _tracks)
        {
            names.Add(track.Name);
        }
        return names;
    }
    public AudioTrack GetTrackForName(string trackName)
    {
        foreach (AudioTrack track in _tracks)
        {
            if (track.Name == trackName) return track;
        }
        return null;
    }
    public AudioTrack GetTrackForNumber(int trackNo)
    {
        if (_tracks.Count <= trackNo) return null;
        return _tracks[trackNo];
    }

    /// <summary>
    /// An index past the end falls back to the first track: with 3 tracks, GetClipAudio(5) returns
    /// track 0's clip. It returns null only when there are no tracks.
    /// </summary>
    public AudioClip GetClipAudio(int clip)
    {
        if (_tracks.Count <= clip)
        {
            if (_tracks.Count > 0) return _tracks[0].Clip;
            return null;
        }
        return _tracks[clip].Clip;
    }
    /// <summary>
    /// Assigns the clip to every track with this name and, when the effect has any tracks, raises
    /// _duration to audio.length if that is longer. The index overload leaves the duration
    /// unchanged.
    /// </summary>
    public void SetClipAudio(string clip, AudioClip audio)
    {
        foreach (AudioTrack track in _tracks)
        {
            if (track.Name == clip) track.SetAudioClip(audio);
            if (_duration < audio.length) _duration = audio.length;
        }
    }
    public void SetClipAudio(int clip, AudioClip audio)
    {
        if (clip < _tracks.Count)
            _tracks[clip].SetAudioClip(audio);
    }

    /// <summary>
    /// Clears the raw data from every track but keeps the tracks and their clips.
    /// </summary>
    public void DeleteRAWS()
    {
        foreach (AudioTrack track in _tracks)
        {
            track.RemoveRAW();
        }
    }
    /// <summary>
    /// Releases the clip and raw data before removing the track from the list.
    /// </summary>
    public void DeleteTrack(AudioTrack track)
    {
        track.RemoveAudioClip();
        track.RemoveRAW();
        _tracks.Remove(track);
    }
    public void DeleteTrack(string track)
    {
        AudioTrack tr = GetTrackForName(track);
        if (tr != null) DeleteTrack(tr);
    }

    /// <summary>
    /// Casting to object avoids recursing into this operator. The UID is part of identity, so two
    /// effects with the same name, pack and creator still differ unless their IDs match.
    /// </summary>
    public static bool operator ==(AmbientEffect s1, AmbientEffect s2)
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
        return s1._name == s2._name && s1._pack == s2._pack && s1._creator == s2._creator && s1._uID == s2._uID;
    }

    public static bool operator !=(AmbientEffect s1, AmbientEffect s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(object obj)
    {
        // If parameter is null return false.
        if (obj == null || obj.GetType() != GetType())
        {
            return false;
        }

        // Return true if the fields match:
        return this == (AmbientEffect)obj;
    }

    /// <summary>
    /// Uses the same fields as ==, so equal effects hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return (_name + _pack + _creator + _uID).GetHashCode();
    }
}
