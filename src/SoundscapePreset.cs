/*
 * Keeps three stored track lists (songs, ambience, sfx) plus name, pack, creator, shuffle and
 * repeat, alongside three non-serialized "additional" lists. The Songs, Ambience and SFX getters
 * always append the additional entries after the stored ones. The copy constructor and
 * OverridePreset build each new track from those combined views, so a source's additional tracks
 * land in the target's stored lists. SetPack and SetCreator push values down to the stored tracks
 * only. After deserialization, OnDeserialized must recreate the additional lists, because every
 * getter iterates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A user saved configuration of songs, sfx, ambience, and settings
/// </summary>
[Serializable]
public class SoundscapePreset
{
    /// <summary>
    /// The field target puts NonSerialized on the compiler-generated delegate field, so subscribers
    /// are left out when the preset is serialized.
    /// </summary>
    [field: NonSerialized]
    public event DrasavoSongPresetEvent OnSongAdded;
    [field: NonSerialized]
    public event DrasavoAmbiencePresetEvent OnAmbienceAdded;
    [field: NonSerialized]
    public event DrasavoSFXPresetEvent OnSFXAdded;

    private string _name;
    private string _pack;
    private string _creator;
    private bool _shuffle;
    private int _repeat;

    private List<PresetSong> _songs;
    private List<PresetAmbience> _ambiences;
    private List<PresetSFX> _sfx;

    /// <summary>
    /// These lists are never stored, so they come back null after deserialization until
    /// OnDeserialized rebuilds them; a null list would make the Songs, Ambience and SFX getters
    /// throw.
    /// </summary>
    [NonSerialized] private List<PresetSong> _additionalSongs;
    [NonSerialized] private List<PresetAmbience> _additionalAmbience;
    [NonSerialized] private List<PresetSFX> _additionalSFX;
    [NonSerialized] private bool _changed;



    /// <summary>
    /// Construct a preset with a given name
    /// </summary>
    public SoundscapePreset(string name)
    {
        _name = name;
        // The creator defaults to AccountManager.currentUser at construction and can later be
        // replaced through SetCreator or OverridePreset.
        _creator = AccountManager.currentUser;

        _songs = new List<PresetSong>();
        _ambiences = new List<PresetAmbience>();
        _sfx = new List<PresetSFX>();

        _additionalSongs = new List<PresetSong>();
        _additionalAmbience = new List<PresetAmbience>();
        _additionalSFX = new List<PresetSFX>();

        _pack = "";

        _changed = false;
    }

    /// <summary>
    /// Construct from one preset to another
    /// </summary>
    public SoundscapePreset(SoundscapePreset preset)
    {
        // Tracks are read through the public combined views, so the source's additional tracks
        // become stored tracks here. Shuffle, repeat and changed are not copied and keep their
        // defaults of false, 0 and false.
        _name = preset.Name;
        _creator = preset.Creator;

        _songs = new List<PresetSong>();
        foreach (PresetSong song in preset.Songs)
        {
            _songs.Add(new PresetSong(song));
        }

        _ambiences = new List<PresetAmbience>();
        foreach (PresetAmbience ambience in preset.Ambience)
        {
            _ambiences.Add(new PresetAmbience(ambience));
        }

        _sfx = new List<PresetSFX>();
        foreach (PresetSFX sfx in preset.SFX)
        {
            _sfx.Add(new PresetSFX(sfx));
        }

        _additionalSongs = new List<PresetSong>();
        _additionalSFX = new List<PresetSFX>();
        _additionalAmbience = new List<PresetAmbience>();

        // Pack is reset to an empty string rather than taken from the source.
        _pack = "";
    }

    /// <summary>
    /// Override this preset with another
    /// </summary>
    public void OverridePreset(SoundscapePreset preset)
    {
        // Unlike the copy constructor, this keeps the current shuffle, repeat, changed flag and
        // additional lists. For example, a preset with 2 additional songs overridden from a source
        // whose Songs returns 3 afterwards returns 5 songs.
        _name = preset.Name;
        _creator = preset.Creator;

        _songs = new List<PresetSong>();
        foreach (PresetSong song in preset.Songs)
        {
            _songs.Add(new PresetSong(song));
        }

        _ambiences = new List<PresetAmbience>();
        foreach (PresetAmbience ambience in preset.Ambience)
        {
            _ambiences.Add(new PresetAmbience(ambience));
        }

        _sfx = new List<PresetSFX>();
        foreach (PresetSFX sfx in preset.SFX)
        {
            _sfx.Add(new PresetSFX(sfx));
        }

        // Pack is cleared here as well, even if the source has a pack.
        _pack = "";
    }


    public string Name => _name;

    public string Pack => _pack;

    public string Creator => _creator;

    public bool Changed => _changed;

    public bool Shuffle => _shuffle;

    public int Repeat => _repeat;

    /// <summary>
    /// The readonly list of songs
    /// </summary>
    public List<PresetSong> Songs
    {
        get
        {
            // A new list is built on each read, so adding to or removing from the result leaves
            // the preset unchanged. The track objects themselves are still shared with the preset.
            List<PresetSong> songs = new List<PresetSong>();
            foreach (PresetSong song in _songs)
            {
                songs.Add(song);
            }

            foreach (PresetSong song in _additionalSongs)
            {
                songs.Add(song);
            }

            return songs;
        }
    }

    /// <summary>
    /// The readable list of ambience
    /// </summary>
    public List<PresetAmbience> Ambience
    {
        get
        {
            List<PresetAmbience> ambience = new List<PresetAmbience>();
            foreach (PresetAmbience amb in _ambiences)
            {
                ambience.Add(amb);
            }

            foreach (PresetAmbience amb in _additionalAmbience)
            {
                ambience.Add(amb);
            }

            return ambience;
        }
    }

    /// <summary>
    /// The readable list of sfx
    /// </summary>
    public List<PresetSFX> SFX
    {
        get
        {
            List<PresetSFX> sfx = new List<PresetSFX>();
            foreach (PresetSFX sfxSound in _sfx)
            {
                sfx.Add(sfxSound);
            }

            foreach (PresetSFX sfxSound in _additionalSFX)
            {
                sfx.Add(sfxSound);
            }

            return sfx;
        }
    }


    public void SetName(string name)
    {
        _name = name;
    }

    public void SetPack(string pack)
    {
        // Only the stored lists receive the pack; tracks in the additional lists keep whatever
        // pack they already had.
        _pack = pack;

        foreach (PresetSong song in _songs)
        {
            song.SetPack(pack);
        }

        foreach (PresetAmbience currentAmbience in _ambiences)
        {
            currentAmbience.SetPack(pack);
        }

        foreach (PresetSFX currentSfx in _sfx)
        {
            currentSfx.SetPack(pack);
        }
    }

    public void SetCreator(string creator)
    {
        // As with SetPack, tracks in the additional lists are skipped.
        _creator = creator;

        foreach (PresetSong song in _songs)
        {
            song.SetCreator(creator);
        }

        foreach (PresetAmbience currentAmbience in _ambiences)
        {
            currentAmbience.SetCreator(creator);
        }

        foreach (PresetSFX currentSfx in _sfx)
        {
            currentSfx.SetCreator(creator);
        }
    }

    public void SetChanged(bool changed)
    {
        _changed = changed;
    }

    public void SetShuffle(bool shuffle)
    {
        _shuffle = shuffle;
    }

    public void SetRepeat(int repeat)
    {
        _repeat = repeat;
    }

    public static bool operator ==(SoundscapePreset p1, SoundscapePreset p2)
    {
        if (ReferenceEquals(p1, null))
        {
            return ReferenceEquals(p2, null);
        }

        if (ReferenceEquals(p2, null))
        {
            return false;
        }
        
        // Only list counts are compared, not contents, and creator, shuffle, repeat and additional
        // lists are ignored. Two presets named "A" with equal packs and 3, 1 and 0 stored tracks
        // count as equal even when their songs differ.
        return p1.Name == p2.Name && p1.Pack == p2.Pack && p1._songs.Count == p2._songs.Count &&
               p1._ambiences.Count == p2._ambiences.Count && p1._sfx.Count == p2._sfx.Count;
    }

    public static bool operator !=(SoundscapePreset p1, SoundscapePreset p2)
    {
        return !(p1 == p2);
    }

    public override bool Equals(object obj)
    {
        // An exact runtime type match is required, so an instance of a derived type never equals a
        // plain SoundscapePreset here.
        if (obj == null || obj.GetType() != GetType())
        {
            return false;
        }

        return this == (SoundscapePreset) obj;
    }

    public override int GetHashCode()
    {
        return (Name + "|" + Pack + "|" + _songs.Count + "|" + _ambiences.Count + "|" + _sfx.Count).GetHashCode();
    }

    public override string ToString()
    {
        return "Soundscape Preset: " + Name + " - " + Pack + " - " + Creator;
    }

    
    /// <summary>
    /// Serializers that honour this attribute call the method once all fields have been restored.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializedAttribute()]
    public void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
        _additionalAmbience = new List<PresetAmbience>();
        _additionalSFX = new List<PresetSFX>();
        _additionalSongs = new List<PresetSong>();
    }
}
