/*
 * Holds the settings for a tile's positional ambient sound: an on flag, an audio path, inner and
 * falloff radii, volume, an active-time window, and flags for playing while hidden or on all
 * levels. Each setter stores its value and then raises OnAmbienceValuesChanged. Path and active
 * changes also raise OnAmbienceActiveChanged so that listeners can react. The events are excluded
 * from serialization, so after loading they start with no subscribers and listeners must attach
 * again.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TileAmbienceProperties
{
	bool _active;
	string _audioPath;          //Stored with a local ContentType path
	float _radius;
	float _falloffRadius;
	float _volume;
	float _activeTimeMin;
	float _activeTimeMax;
    bool _playOnAllLevels;

    /// <summary>
    /// Starts true through its initializer; the constructor leaves it alone and CopyAmbienceValues
    /// overwrites it.
    /// </summary>
    bool _playWhenHidden = true;

    [field:NonSerialized]
    public event BoolEvent OnAmbienceActiveChanged;
    [field:NonSerialized]
    public event VoidEvent OnAmbienceValuesChanged;
    [field: NonSerialized]
    public event VoidEvent OnAmbienceCleared;
    [field:NonSerialized]
    public event BoolEvent OnShowAmbienceRadius;


    public TileAmbienceProperties ()
    {
        _active = false;
        _audioPath = null;
        // Default inner radius is 2.5 × 5.12 = 12.8 and falloff is 2.5 × 10.24 = 25.6, so the
        // falloff starts at twice the inner radius.
        _radius = 2.5F * 5.12F;
        _falloffRadius = 2.5F * 10.24F;
        _volume = 1f;
        _activeTimeMin = 0.0f;
        _activeTimeMax = 1.0f;
        _playOnAllLevels = false;
    }

    /// <summary>
    /// Copies the older preset's values field by field but always resets _playOnAllLevels to false,
    /// and raises no events, so listeners are not told of the copy.
    /// </summary>
    public void CopyAmbienceValues (DrasavoTilePresetAmbiencePreset oldPreset)
	{
		_active = oldPreset.Locational;
		_audioPath = oldPreset.ContentPath;
		_radius = oldPreset.Radius;
		_falloffRadius = oldPreset.FalloffRadius;
		_volume = oldPreset.Volume;
		_playWhenHidden = oldPreset.PlayWhileHidden;
		_activeTimeMin = oldPreset.ActiveTimeMin;
		_activeTimeMax = oldPreset.ActiveTimeMax;
        _playOnAllLevels = false;
	}   

	/// <summary>
	/// Reports on only when the flag is set and a path exists; ActiveUI returns the raw flag, which
	/// can be true while no audio is chosen.
	/// </summary>
	public bool Active
    {
        get {
            return _active && (_audioPath != null);
        }
    }

    public bool ActiveUI
    {
        get { return _active; }
    }

    /// <summary>
    /// Raises the active event before the values event, so active listeners run first.
    /// </summary>
    public void SetActive (bool val)
    {
		_active = val;
        if(OnAmbienceActiveChanged != null)
            OnAmbienceActiveChanged(_active);

        if(OnAmbienceValuesChanged != null)
            OnAmbienceValuesChanged();
    }

    public string Path
    {
        get { return _audioPath; }
    }    

    /// <summary>
    /// A null path is stored but raises no events. A non-null path ending in ".rwmeta" is passed to
    /// Utilities.ReplaceExtension with ".rwamb". The events then carry the stored _active flag
    /// rather than forcing it on.
    /// </summary>
    public void SetPath (string path)
    {
        _audioPath = path;

        if (path != null) { 
            // Properly handle skipping the bitmask'd temp file and forcing users to load the RedWood file.
            if (path.EndsWith(".rwmeta"))
            {
                _audioPath = Utilities.ReplaceExtension(_audioPath, ".rwamb");
            }

            if (OnAmbienceActiveChanged != null)
                OnAmbienceActiveChanged(_active);

            if (OnAmbienceValuesChanged != null)
                OnAmbienceValuesChanged();
        }
    }


    /// <summary>
    /// Null content fires the active event with false before clearing the path, and skips the
    /// values event. The _active flag itself is kept, so Active turns false only because the path
    /// is now null.
    /// </summary>
    public void SetPath(ContentItem content)
    {
        if(content == null)
        {
            if (OnAmbienceActiveChanged != null)
                OnAmbienceActiveChanged(false);

            _audioPath = null;
            return;
        }

        _audioPath = content.FilePath;

        // Properly handle skipping the bitmask'd temp file and forcing users to load the RedWood file.
        if (content.FilePath.EndsWith(".rwmeta")) {
            _audioPath = Utilities.ReplaceExtension(_audioPath, ".rwamb");
        }

        if (OnAmbienceActiveChanged != null)
			OnAmbienceActiveChanged (_active);

		if (OnAmbienceValuesChanged != null)
			OnAmbienceValuesChanged ();
    }

    public float Radius
    {
        get { return _radius; }
    }

    public void SetRadius(float radius)
    {
        _radius = radius;

        if (OnAmbienceValuesChanged != null)
            OnAmbienceValuesChanged();
    }

    public float FalloffRadius
    {
        get { return _falloffRadius; }
    }

    public void SetFalloffRadius(float falloff)
    {
        _falloffRadius = falloff;

        if (OnAmbienceValuesChanged != null)
            OnAmbienceValuesChanged();
    }

    public float Volume
    {
        get { return _volume; }
    }

    public void SetVolume(float volume)
    {
        _volume = volume;

        if (OnAmbienceValuesChanged != null)
        {
            OnAmbienceValuesChanged();
        }
    }

    public bool PlayWhileHidden
    {
        get { return _playWhenHidden; }
    }
    

    public void SetPlayWhileHidden(bool play)
    {
        _playWhenHidden = play;

        if (OnAmbienceValuesChanged != null)
        {
            OnAmbienceValuesChanged();
        }
    }

	public bool PlayOnAllLevels
    {
        get { return _playOnAllLevels; }
    }
    

    public void SetPlayOnAllLevels(bool play)
    {
        _playOnAllLevels = play;

        if (OnAmbienceValuesChanged != null)
        {
            OnAmbienceValuesChanged();
        }
    }

    public float ActiveTimeMin
    {
        get { return _activeTimeMin; }
    }

    /// <summary>
    /// The setters store values without range checks; callers keep ActiveTimeMin no larger than
    /// ActiveTimeMax.
    /// </summary>
    public void SetActiveTimeMin(float val)
    {
        _activeTimeMin = val;
        if (OnAmbienceValuesChanged != null)
        {
            OnAmbienceValuesChanged();
        }
    }

    public float ActiveTimeMax
    {
        get { return _activeTimeMax; }
    }

    public void SetActiveTimeMax(float val)
    {
        _activeTimeMax = val;
        if (OnAmbienceValuesChanged != null)
        {
            OnAmbienceValuesChanged();
        }
    }

    /// <summary>
    /// Show and Hide only raise the event with true or false; no state is stored, so nothing here
    /// records whether the radius is shown.
    /// </summary>
    public void ShowAmbienceRadius()
    {
        if (OnShowAmbienceRadius != null)
            OnShowAmbienceRadius(true);
    }

    public void HideAmbienceRadius()
    {
        if (OnShowAmbienceRadius != null)
            OnShowAmbienceRadius(false);
    }


}
