/*
 * Describes a sound effect by name, pack, creator and tags, and holds an ordered list of audio
 * tracks reached by index. Each instance gets a random ID from 0 to 999999 when it is built, so
 * two effects can end up with the same ID. DeleteRAWS and RemoveAudioClips pass the release on to
 * every track.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A legacy sound effect of a DrasavoPack, made of audio tracks like AmbientEffect.
/// </summary>
[Serializable]
public class SoundEffect
{
    private string _name;
    private string _pack;
    private string _creator;
    private List<string> _tags;
    private List<AudioTrack> _tracks;
    private int _uID;

    public SoundEffect(string name, string pack, string creator)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
        _tags = new List<string>();
        _tracks = new List<AudioTrack>();
        _uID = UnityEngine.Random.Range(0, 1000000);
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public List<string> Tags { get { return _tags; } }
    public int NoOfTracks { get { return _tracks.Count; } }
    public int UID { get { return _uID; } }

    public AudioTrack GetTrackForNumber(int trackNo)
    {
        // An index at or past the count gives null, but a negative index passes this check and the
        // list indexer throws.
        if (_tracks.Count <= trackNo) return null;
        return _tracks[trackNo];
    }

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
        foreach (AudioTrack track in _tracks)
            track.RemoveRAW();
    }

    public void RemoveAudioClips()
    {
        foreach (AudioTrack track in _tracks)
            track.RemoveAudioClip();
    }
}
