/*
 * Keeps a song's pack, name, creator, artist list and raw audio bytes in a serializable object,
 * while the run-time clip is left out of serialization. The setters re-home or re-credit the song,
 * and DeleteRAWS and RemoveAudioClips free the bytes and the clip on their own, so either can run
 * without the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A legacy song of a DrasavoPack: its identity, artists, raw audio bytes and, at run time, its clip.
/// </summary>
[Serializable]
public class Song
{
    private string _pack;
    private string _name;
    private string _creator;
    private List<string> _artists;
    private byte[] _songRAW;
    /// <summary>
    /// Skipped by serialization, so a deserialized song has a null clip until one is assigned
    /// again.
    /// </summary>
    [NonSerialized]
    private AudioClip _clip;

    public Song(string pack, string name, string creator)
    {
        _pack = pack;
        _name = name;
        _creator = creator;
        _artists = new List<string>();
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public List<string> Artists { get { return _artists; } }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void DeleteRAWS()
    {
        _songRAW = null;
    }

    public void RemoveAudioClips()
    {
        if (_clip != null)
            UnityEngine.Object.Destroy(_clip);
        _clip = null;
    }
}
