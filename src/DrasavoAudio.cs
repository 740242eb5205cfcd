/*
 * Describes one audio library entry, a sound or a song, identified by name, pack and creator;
 * those three fields alone drive equality and hashing. Tracks live in a private list and are found
 * by name or by index. Name lookups take the first match, and AddTrack refuses a second track with
 * a name already in use. Tag and artist lists are rebuilt from comma-separated strings and joined
 * again for display. After deserialization a hook moves the first tag into the category when none
 * was stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ICSharpCode.SharpZipLib;
using UnityEngine;



/// <summary>
/// Signature of OnTrackAdded handlers, which receive the newly created track.
/// </summary>
public delegate void DrasavoAudioTrackEvent(AudioTrack track);

[Serializable]
public class DrasavoAudio
{
    private string _name;
    private string _pack;
    private string _creator;
    private string _album;
    private string _category;
    private float _duration = 0;
    private bool _isSong = false;

    /// <summary>
    /// Sort key stored as given through SetOrderValue; nothing in this class derives it.
    /// </summary>
    private int _orderValue;

    private List<string> _tags;
    private List<string> _artists;
    /// <summary>
    /// Track names in this list stay unique because both AddTrack overloads check for an existing
    /// name first.
    /// </summary>
    private List<AudioTrack> _tracks;
    /// <summary>
    /// Creates empty artist, tag and track lists so the accessors never return null; album,
    /// category, duration and order keep their defaults until their setters run.
    /// </summary>
    public DrasavoAudio(string name,string pack, string creator, bool song)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
        
        _artists = new List<string>();
        _tracks = new List<AudioTrack>();
        _tags = new List<string>();
        _isSong = song;
    }

    /// <summary>
    /// The backing delegate is excluded from serialization, so a deserialized entry has no
    /// subscribers until handlers are attached again.
    /// </summary>
    [field: NonSerialized]
    public event DrasavoAudioTrackEvent OnTrackAdded;

    public string Name
    {
        get { return _name;}
    }

    public string Pack
    {
        get { return _pack; }
    }

    public string Creator
    {
        get { return _creator; }
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetIsSong(bool value)
    {
        _isSong = value;
    }

    public bool IsSong
    {
        get { return _isSong; }
    }

    public void SetAlbum(string album)
    {
        _album = album;
    }

    public string Album
    {
        get { return _album; }
    }

    public string Category
    {
        get { return _category; }
    }

    public void SetDuration(float duration)
    {
        _duration = duration;
    }

    public void SetOrderValue(int order)
    {
        _orderValue = order;
    }

    public int OrderValue
    {
        get { return _orderValue; }
    }

    public float Duration
    {
        get { return _duration; }
    }

    public void AddArtist(string artist)
    {
        _artists.Add(artist);
     }

    /// <summary>
    /// Splits on commas without trimming, so "A, B" becomes "A" and " B", keeping the leading
    /// space.
    /// </summary>
    public void SetArtists(string artists)
    {
        SetArtists(new List<string>(artists.Split(',')));
    }

    /// <summary>
    /// Copies into a fresh list, so later changes to the caller's list do not reach this entry.
    /// </summary>
    public void SetArtists(List<string> artists)
    {
        _artists = new List<string>();
        foreach(string artist in artists)
        {
            _artists.Add(artist);
        }
    }

    public List<string> Artists
    {
        get { return _artists; }
    }

    /// <summary>
    /// Joins artists with ", ", so ["A","B"] gives "A, B"; an empty list gives an empty string.
    /// </summary>
    public string ArtistsString
    {
        get
        {
            string art = "";
            for(int i =0; i< _artists.Count;i++)
            {
                art += _artists[i];
                if (i + 1 != _artists.Count)
                {
                    art += ", ";
                }
            }
            return art;
        }
    }

    public List<string> Tags
    {
        get { return _tags; }
    }

    public string TagsString
    {
        get
        {
            string tags = "";
            for (int i = 0; i < _tags.Count; i++)
            {
                tags += _tags[i];
                if (i + 1 != _tags.Count)
                {
                    tags += ", ";
                }
            }
            return tags;
        }

    }

    public int NoOfTracks
    {
        get { return _tracks.Count; }
    }

    public void SetCategory(string category)
    {
        _category = category;
    }

    /// <summary>
    /// Does nothing when a track with this name already exists; unlike the two-argument overload,
    /// it raises no OnTrackAdded.
    /// </summary>
    public void AddTrack(string trackName, string originalFile, byte[] rawData)
    {
        if (!AudioTrackExists(trackName))
        {
            // Logged when the name is new, just before the track is created.
            Debug.Log("Track doesn't exist");

            AudioTrack track = new AudioTrack(_name, trackName, originalFile, rawData);
            _tracks.Add(track);
        }
    }

    public void AddTrack(string trackName, string originalFile)
    {
        if (!AudioTrackExists(trackName))
        {
            Debug.Log("Track doesn't exist");

            AudioTrack track = new AudioTrack(_name, trackName, originalFile);
            _tracks.Add(track);
            // Subscribers see the track only after it is already in the list.
            OnTrackAdded?.Invoke(track);
        }
    }

    /// <summary>
    /// An index at or past the end falls back to the first track's clip, so index 5 with two tracks
    /// returns track 0's clip; with no tracks the result is null.
    /// </summary>
    public AudioClip GetClipAudio(int clip)
    {
        if (_tracks.Count <= clip)
        {
            if (_tracks.Count > 0)
            {
                return _tracks[0].Clip;
            }

            return null;
        }
        return _tracks[clip].Clip;
    }

    public AudioClip GetClipAudio(string clip)
    {
        foreach (AudioTrack track in _tracks)
        {
            if (track.Name == clip)
            {
                return track.Clip;
            }
        }

        return null;
    }

    /// <summary>
    /// Updates every track with a matching name, not only the first.
    /// </summary>
    public void SetClipAudio(string clip, AudioClip audio)
    {
        foreach(AudioTrack track in _tracks)
        {
            if(track.Name == clip)
            {
                track.SetAudioClip(audio);
            }
        }
    }

    public void SetSongName(string name)
    {
        _name = name;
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
        foreach(AudioTrack track in _tracks)
        {
            if(track.Name == trackName)
            {
                return true;
            }
        }
        return false;
    }

    public byte[] GetRAWForTrack(string trackName)
    {
        foreach (AudioTrack track in _tracks)
        {
            if (track.Name == trackName)
            {
                return track.ClipRAW;
            }
        }

        // A miss yields a one-byte array rather than null.
        return new byte[1];
    }

    public byte[] GetRAWForTrack(int track)
    {
        // Returns the same one-byte array as the name overload when the index is past the end.
        if(track >= _tracks.Count)
        {
            return new byte[1];
        }

        return _tracks[track].ClipRAW;
    }

    public List<string> GetTrackNames()
    {
        List<string> tracks = new List<string>();
        foreach(AudioTrack track in _tracks)
        {
            tracks.Add(track.Name);
        }

        return tracks;
    }

    public AudioTrack GetTrackForName(string trackName)
    {
        foreach (AudioTrack track in _tracks)
        {
            if(track.Name == trackName)
            {
                return track;
            }
        }

        return null;
    }

    public AudioTrack GetTrackForNumber(int trackNo)
    {
        if(_tracks.Count <= trackNo)
        {
            return null;
        }

        return _tracks[trackNo];
    }

    public void DeleteRAWS()
    {
        foreach (AudioTrack track in _tracks)
        {
            track.RemoveRAW();
        }
    }

    /// <summary>
    /// Clip and raw data are cleared before removal, so any other reference to this track object no
    /// longer carries audio.
    /// </summary>
    public void DeleteTrack(AudioTrack track)
    {
        track.RemoveAudioClip(); //Clear the clip sound
        track.RemoveRAW();       //Remove the raw file

        _tracks.Remove(track);   //Remove the track from the list
    }

    /// <summary>
    /// A name that no track has deletes nothing.
    /// </summary>
    public void DeleteTrack(string track)
    {
        AudioTrack trackToRemove = GetTrackForName(track);
        if (trackToRemove != null) DeleteTrack(trackToRemove);
    }

    [OnDeserialized]
    private void PreviewPack(StreamingContext context)
    {
    }

    public static bool operator == (DrasavoAudio s1, DrasavoAudio s2)
    {
        // Casting to object turns these into reference null checks instead of recursive calls to
        // this operator.
        if (((object)s1) == null)
            return ((object)s2) == null;

        if (((object)s2) == null)
            return false;

        // Tracks, tags, artists and other metadata play no part, so two entries with the same
        // name, pack and creator are equal.
        return (s1._name == s2._name && s1._pack == s2._pack && s1._creator == s2._creator);
    }

    public static bool operator != (DrasavoAudio s1, DrasavoAudio s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(object obj)
    {
        // Requires the exact runtime type, so an instance of a derived type never equals a base
        // instance.
        if (obj == null || obj.GetType() != GetType())
            return false;

        return this == (DrasavoAudio)obj;
    }

    public override int GetHashCode()
    {
        // The concatenation uses the same three fields that == compares, so equal entries share a
        // hash code.
        return (_name + _pack + _creator).GetHashCode();
    }

    public bool HasTag(string tag)
    {
        // The query is passed through the same capitalization as stored tags but is not trimmed.
        return _tags.Contains(Utilities.CapitalizeFirstLetter(tag));
    }

    public void SetTags(string tags)
    {
        SetTags(tags.Split(','));
    }

    /// <summary>
    /// Replaces the existing tags; each tag is stripped of surrounding spaces before
    /// Utilities.CapitalizeFirstLetter runs, so " rain" is passed as "rain".
    /// </summary>
    public void SetTags(string[] tags)
    {
        _tags = new List<string>();
        foreach (string tag in tags)
        {
            _tags.Add(Utilities.CapitalizeFirstLetter(tag.Trim(' ')));
        }
    }

    public override string ToString()
    {
        // Logs on every call, listing the fields being formatted.
        Debug.Log("Building string: " + _name + " - " + _pack + " - " + _creator + " - " + _tracks.Count);
        // Produces "name: pack - creator, N tracks".
        return String.Format("{0}: {1} - {2}, {3} tracks",_name, _pack, _creator,_tracks.Count);
    }

    /// <summary>
    /// Runs after deserialization. With no category and tags ["Forest","Night"], the category
    /// becomes "Forest" and the tags become ["Night"]; an existing category leaves the tags
    /// untouched.
    /// </summary>
    [OnDeserialized]
    public void SetCategory(StreamingContext context)
    {
        if(string.IsNullOrEmpty(_category) && _tags.Count > 0)
        {
            _category = _tags[0];
            _tags.Remove(_tags[0]);
        }
    }

}
