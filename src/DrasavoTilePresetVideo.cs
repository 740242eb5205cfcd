/*
 * Holds the playback settings of a video tile preset: sound, volume, playing state, looping,
 * speed, one-shot destruction and a start delay with variance. Every constructor forces the Video
 * category, and constructors without a video source switch sound off, set volume and speed to 1
 * and turn off the delay. Setters store their value and then raise OnVideoValuesChanged so
 * subscribers can apply it, while RestartVideo raises OnVideoReset without changing any field.
 * Both events are excluded from serialization, and an OnDeserializing hook sets defaults for
 * playing state and speed before stored values are applied.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

[Serializable]
public class DrasavoTilePresetVideo : DrasavoTilePresetBase
{
    private bool _soundEnabled;
    private float _volume;
    /// <summary>
    /// These initializers also apply in constructors that don't set the fields, such as the
    /// DrasavoMapVideoTile one, so such a preset plays and loops.
    /// </summary>
    private bool _videoPlaying = true;
    private bool _loop = true;
    private float _speed;

    private bool _destroyAfterOnePlay;

    private bool _delay;
    private float _delayTime;
    private float _delayVariance;
    private bool _deactivateOnDelay;

    /// <summary>
    /// Subscribers are not written out with the preset; after loading, the event starts empty, and
    /// the null check in VideoValuesChanged allows for that.
    /// </summary>
    [field: NonSerialized]
    public event VoidEvent OnVideoValuesChanged;
    [field: NonSerialized]
    public event VoidEvent OnVideoReset;

    public DrasavoTilePresetVideo(DrasavoMapTileBase tile) : base(tile)
    {
        _category = DrasavoTileUpgrade.TileCategory.Video;
        _soundEnabled = false;
        _volume = 1f;
        _speed = 1f;
        _videoPlaying = true;

        _delay = false;
        _delayTime = 0f;
        _delayVariance = 0f;
        _deactivateOnDelay = false;
        _destroyAfterOnePlay = false;
        _loop = true;
    }
    /// <summary>
    /// Looping is set true first so a non-video source still loops, and a video source then
    /// overwrites it. When the source is not a video, the delay fields keep their field defaults of
    /// off and zero.
    /// </summary>
    public DrasavoTilePresetVideo(DrasavoTilePresetBase tile, bool copySortOrder = false) : base(tile, copySortOrder)
    {
        _category = DrasavoTileUpgrade.TileCategory.Video;
        _loop = true;
        if (tile is DrasavoTilePresetVideo)
        {
            DrasavoTilePresetVideo video = tile as DrasavoTilePresetVideo;
            _soundEnabled = video._soundEnabled;
            _loop = video._loop;
            _volume = video._volume;
            _videoPlaying = video.VideoPlaying;
            _speed = video._speed;

            _delay = video._delay;
            _delayTime = video._delayTime;
            _delayVariance = video._delayVariance;
            _deactivateOnDelay = video._deactivateOnDelay;
            _destroyAfterOnePlay = video._destroyAfterOnePlay;
        }
        else
        {
            _soundEnabled = false;
            _volume = 1f;
            _videoPlaying = true;
            _speed = 1f;
        }
    }

    public DrasavoTilePresetVideo(DrasavoTileUpgrade tile) : base(tile)
    {
        _category = DrasavoTileUpgrade.TileCategory.Video;
        _soundEnabled = false;
        _volume = 1f;
        _loop = true;
        _speed = 1f;

        _delay = false;
        _delayTime = 0f;
        _delayVariance = 0f;
        _deactivateOnDelay = false;
        _destroyAfterOnePlay = false;
    }
    public DrasavoTilePresetVideo(DrasavoTileMeta meta) : base(meta)
    {
        _category = DrasavoTileUpgrade.TileCategory.Video;
        _soundEnabled = false;
        _volume = 1f;
        _videoPlaying = true;
        _loop = true;
        _speed = 1f;

        _delay = false;
        _delayTime = 0f;
        _delayVariance = 0f;
        _deactivateOnDelay = false;
        _destroyAfterOnePlay = false;
    }

    /// <summary>
    /// Copies every playback and delay field after the base copy; the events and their subscribers
    /// stay with this instance, and no change event is raised here.
    /// </summary>
    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        DrasavoTilePresetVideo otherPreset = other as DrasavoTilePresetVideo;
        base.CopyValuesFromOtherPreset(other, copyTile);
        _soundEnabled = otherPreset._soundEnabled;
        _volume = otherPreset._volume;
        _videoPlaying = otherPreset._videoPlaying;
        _loop = otherPreset._loop;
        _speed = otherPreset._speed;

        _delay = otherPreset._delay;
        _delayTime = otherPreset._delayTime;
        _delayVariance = otherPreset._delayVariance;
        _deactivateOnDelay = otherPreset._deactivateOnDelay;
        _destroyAfterOnePlay = otherPreset._destroyAfterOnePlay;
    }

    public DrasavoTilePresetVideo(PresetTile legacy) : base(legacy)
    {
        SetDefaultParameters();
        _volume = 1f;
        _speed = 1f;
    }
    public DrasavoTilePresetVideo(DrasavoMapVideoTile legacy) : base(legacy)
    {
        _category = DrasavoTileUpgrade.TileCategory.Video;
        _soundEnabled = false;
        _volume = 1f;
        _speed = 1f;
    }

    public bool SoundEnabled
    {
        get
        {
            return _soundEnabled;
        }
    }

    public void SetSoundEnabled(bool value)
    {
        _soundEnabled = value;
        VideoValuesChanged();
    }

    public bool VideoPlaying
    {
        get
        {
            return _videoPlaying;
        }
    }

    public void SetVideoPlaying(bool value)
    {
        _videoPlaying = value;
        VideoValuesChanged();
        Debug.Log("Video playing changed: " + value);
    }

    public float Volume
    {
        get
        {
            return _volume;
        }
    }

    public void SetVolume(float value)
    {
        _volume = value;
        VideoValuesChanged();
    }

    public bool Loop
    {
        get
        {
            return _loop;
        }
    }

    public void SetVideoLoop(bool value)
    {
        _loop = value;
        VideoValuesChanged();
    }

    public float PlaySpeed
    {
        get
        {
            return _speed;
        }
    }

    public void SetPlaySpeed(float val)
    {
        _speed = val;
        VideoValuesChanged();
    }

    /// <summary>
    /// Only raises OnVideoReset; no stored value changes, so any restart depends on the listeners.
    /// </summary>
    public void RestartVideo()
    {
        if (OnVideoReset != null)
        {
            OnVideoReset();
        }
    }

    /// <summary>
    /// Unlike the other setters, this one raises no change event.
    /// </summary>
    public void SetDestroyAfterOnePlay(bool val)
    {
        _destroyAfterOnePlay = val;
    }

    public bool DestroyAfterOnePlay
    {
        get
        {
            return _destroyAfterOnePlay;
        }
    }

    /// <summary>
    /// Every setter except SetDestroyAfterOnePlay raises OnVideoValuesChanged through this method;
    /// when nothing has subscribed it does nothing.
    /// </summary>
    private void VideoValuesChanged()
    {
        if (OnVideoValuesChanged != null)
        {
            OnVideoValuesChanged();
        }
    }

    public bool Delay
    {
        get
        {
            return _delay;
        }
    }

    public void SetDelay(bool val)
    {
        _delay = val;
        VideoValuesChanged();
    }

    public float DelayTime
    {
        get
        {
            return _delayTime;
        }
    }

    public void SetDelayTime(float val)
    {
        _delayTime = val;
        VideoValuesChanged();
    }

    public float DelayVariance
    {
        get
        {
            return _delayVariance;
        }
    }

    public void SetDelayVariance(float val)
    {
        _delayVariance = val;
        VideoValuesChanged();
    }

    public bool DeactivateOnDelay
    {
        get
        {
            return _deactivateOnDelay;
        }
    }

    public void SetDeactivateOnDelay(bool val)
    {
        _deactivateOnDelay = val;
        VideoValuesChanged();
    }

    /// <summary>
    /// Compares only identity and placement fields, so two presets that differ only in volume,
    /// speed, looping or delay are equal.
    /// </summary>
    public static bool operator ==(DrasavoTilePresetVideo s1, DrasavoTilePresetVideo s2)
    {
        if ((object)s1 == null)
        {
            return ((object)s2 == null);
        }

        if ((object)s2 == null)
        {
            return false;
        }

        return s1._name == s2._name && s1._tileName == s2._tileName
            && s1._tilePack == s2._tilePack && s1._tileCreator == s2._tileCreator
            && s1._tilePath == s2._tilePath && s1._tileType == s2._tileType
            && s1._category == s2._category && s1._sortingOrder == s2._sortingOrder
            && s1._position == s2._position && s1._mapLevel == s2._mapLevel
            && s1._defaultPlacementType == s2._defaultPlacementType;
    }

    public static bool operator !=(DrasavoTilePresetVideo s1, DrasavoTilePresetVideo s2)
    {
        return !(s1 == s2);
    }

    /// <summary>
    /// Accepts an object whose type is exactly this class or exactly DrasavoTilePresetBase. A base
    /// instance is compared through the == chosen for DrasavoTilePresetBase operands, and anything
    /// else, including other subclasses, is unequal.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (obj is null || obj.GetType() != this.GetType() && obj.GetType() != typeof(DrasavoTilePresetBase))
        {
            return false;
        }
        else
        {
            if (obj.GetType() == typeof(DrasavoTilePresetBase))
            {
                return this == (DrasavoTilePresetBase)obj;
            }
            else
            {
                return this == (DrasavoTilePresetVideo)obj;
            }
        }
    }

    /// <summary>
    /// Built from the same fields as ==, minus map level, so equal presets hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath +
            _tileType.ToString() + _category.ToString() + _sortingOrder.ToString()
            + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode();
    }

    /// <summary>
    /// Runs before stored field values are restored. Any field present in the stored data
    /// overwrites these values, so only data lacking playing state or speed ends up playing at
    /// speed 1.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    public void SetDefaultValues(System.Runtime.Serialization.StreamingContext context)
    {
        _videoPlaying = true;
        if (_speed == 0f)
        {
            _speed = 1f;
        }
    }
}
