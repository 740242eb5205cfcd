/*
 * Keeps one ambience track's saved settings: its name, pack and creator taken from audio metadata,
 * a repeat count, a timing value, a map of named float options and an optional reverb preset.
 * Changes made through SetTiming and RemoveOption raise OnOptionChanged so listeners can refresh,
 * and play state is passed on through OnPlaying, OnIsSetToPlayChanged and OnPlayDirectly. The play
 * flag and every event are excluded from serialization, so a loaded track starts unflagged with no
 * subscribers. FixOptions runs after deserialization and restores an empty options map if one is
 * missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AmbienceTrack
{

    private string _name, _pack, _creator;

    private int _noOfTimes, _timing;
    private UnitConversion.TimeUnit _timeUnit;
    private Dictionary<string, float> _options;
    private DrasavoReverbPreset _reverbOptions;

    /// <summary>
    /// Not serialized, so every track that is loaded or deserialized starts with this set to false.
    /// </summary>
    [NonSerialized]
    private bool _isSetToPlay;

    /// <summary>
    /// The field: target puts NonSerialized on the event's backing delegate field, so subscribed
    /// handlers are left out of the saved data.
    /// </summary>
    [field: NonSerialized]
    public event VoidEvent OnOptionChanged;
    [field: NonSerialized]
    public event StringEvent OnOptionAdded, OnOptionRemoved;
    [field: NonSerialized]
    public event BoolEvent OnPlaying, OnIsSetToPlayChanged;
    [field: NonSerialized]
    public event VoidEvent OnPlayDirectly;

    /// <summary>
    /// The track plays once with timing 0 and no options; the reverb preset stays null until
    /// SetReverb is called.
    /// </summary>
    public AmbienceTrack(DrasavoAudioMeta meta)
    {
        _name = meta.Name;
        _pack = meta.Pack;
        _creator = meta.Creator;
        _noOfTimes = 1;
        _timing = 0;
        _options = new Dictionary<string, float>();
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public int Timing { get { return _timing; } }
    public int NoOfTimes { get { return _noOfTimes; } }

    public void SetName(string name) { _name = name; }
    public void SetPack(string pack) { _pack = pack; }
    public void SetCreator(string creator) { _creator = creator; }

    /// <summary>
    /// Unlike SetNoOfTimes and the name setters, a timing change notifies OnOptionChanged
    /// listeners.
    /// </summary>
    public void SetTiming(int timing)
    {
        _timing = timing;
        OptionsChangedEvent();
    }
    public void SetNoOfTimes(int noOfTimes) { _noOfTimes = noOfTimes; }

    /// <summary>
    /// Events fire only when the key was present, so removing an absent option is silent; removing
    /// "Reverb" also drops the preset, but only after both events have fired, so handlers still see
    /// the old preset.
    /// </summary>
    public void RemoveOption(string option)
    {
        if (_options.Remove(option))
        {
            if (OnOptionChanged != null)
                OnOptionChanged();

            if (OnOptionRemoved != null)
                OnOptionRemoved(option);

            if (option == "Reverb")
                _reverbOptions = null;
        }
    }

    private void OptionsChangedEvent()
    {
        if (OnOptionChanged != null)
            OnOptionChanged();
    }

    public DrasavoReverbPreset Reverb { get { return _reverbOptions; } }
    public void SetReverb(DrasavoReverbPreset preset) { _reverbOptions = preset; }

    /// <summary>
    /// Returns a fresh copy of the keys, so changing the list does not change the track's options.
    /// </summary>
    public List<string> AllOptions { get { return new List<string>(_options.Keys); } }

    /// <summary>
    /// A missing key yields the caller's default, e.g. asking an empty map for "Volume" with
    /// default 0.5 returns 0.5.
    /// </summary>
    public float GetValueForOption(string option, float defaultValue)
    {
        if (_options.ContainsKey(option))
        {
            return _options[option];
        }
        else
            return defaultValue;
    }

    /// <summary>
    /// Only relays the value to listeners; the track stores no playing state.
    /// </summary>
    public void FirePlayingEvent(bool value)
    {
        if (OnPlaying != null)
        {
            OnPlaying(value);
        }
    }

    public void SetToPlay(bool value)
    {
        _isSetToPlay = value;
        if (OnIsSetToPlayChanged != null)
        {
            OnIsSetToPlayChanged(value);
        }
    }

    /// <summary>
    /// Sets the same flag as SetToPlay but raises OnPlayDirectly instead of OnIsSetToPlayChanged,
    /// so listeners of the change event are not told.
    /// </summary>
    public void SetToPlayDirectly(bool value)
    {
        _isSetToPlay = value;
        if (OnPlayDirectly != null)
            OnPlayDirectly();
    }

    public bool IsSetToPlay { get { return _isSetToPlay; } }

    /// <summary>
    /// A track saved without an options dictionary (the constructor once left it null) loads with an empty one.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized]
    void FixOptions(System.Runtime.Serialization.StreamingContext context)
    {
        if (_options == null)
            _options = new Dictionary<string, float>();
    }

}
