/*
 * Stores one audio track: its name, the name of its owner, the source file name, and the raw audio
 * bytes that are serialized with it. The playable AudioClip is excluded from serialization, so
 * after loading Clip stays null until SetAudioClip attaches one. RemoveAudioClip destroys that
 * clip as a Unity object. Two tracks are equal when both the track name and the parent name match.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioTrack
{
    private string _trackName;
    private string _originalFile;
    private byte[] _clipRAW;
    private string _parentName;

    [NonSerialized]
    private AudioClip _clipAudio;

    public AudioTrack(string parentName, string trackName, string originalFile, byte[] data)
    {
        _parentName = parentName;
        _trackName = trackName;
        _originalFile = originalFile;
        _clipRAW = data;
    }

    /// <summary>
    /// Leaves the raw bytes null until SetRAW supplies them.
    /// </summary>
    public AudioTrack(string parentName, string trackName, string originalFile)
    {
        _parentName = parentName;
        _trackName = trackName;
        _originalFile = originalFile;
    }

    public void SetTrackName(string trackName)
    {
        _trackName = trackName;
    }

    public void SetRAW(byte[] data)
    {
        _clipRAW = data;
    }

    public void SetAudioClip(AudioClip clip)
    {
        _clipAudio = clip;
    }

    public void RemoveAudioClip()
    {
        UnityEngine.Object.Destroy(_clipAudio);
    }

    /// <summary>
    /// Drops only the byte array; an attached clip is a separate field and is not touched.
    /// </summary>
    public void RemoveRAW()
    {
        _clipRAW = null;
    }

    public byte[] ClipRAW
    {
        get
        {
            return _clipRAW;
        }
    }

    public string Name
    {
        get
        {
            return _trackName;
        }
    }

    public string OriginalFile
    {
        get
        {
            return _originalFile;
        }
    }

    public AudioClip Clip
    {
        get
        {
            return _clipAudio;
        }
    }

    public static bool operator ==(AudioTrack s1, AudioTrack s2)
    {
        if ((object)s1 == null)
        {
            return ((object)s2 == null);
        }

        if ((object)s2 == null)
        {
            return false;
        }

        return s1._trackName == s2._trackName && s1._parentName == s2._parentName;
    }

    public static bool operator !=(AudioTrack s1, AudioTrack s2)
    {
        return !(s1 == s2);
    }

    /// <summary>
    /// Only an object whose type is exactly AudioTrack goes on to the name comparison in ==.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (obj.GetType() != this.GetType())
        {
            return false;
        }
        else
        {
            return this == (AudioTrack)obj;
        }
    }

    public override int GetHashCode()
    {
        return (_trackName + "|" + _parentName).GetHashCode();
    }
}
