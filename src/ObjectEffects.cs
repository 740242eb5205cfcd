/*
 * Defines the serializable effect settings that can be attached to map content. ObjectEffectBase
 * holds a display name, an enabled flag and a non-serialized flag that records whether a disable
 * has been handled. Each subclass passes a fixed name to the base, sets defaults in its
 * parameterless constructor and copies every field in a copy constructor. Some subclasses also
 * have constructors that convert a legacy TileEffect object by reading its GetProperty1 and
 * GetProperty2 values. ValidEffectForContentType overrides limit which preset kinds each effect
 * may be used with.
 */
using UnityEngine;

/// <summary>
/// Base class for visual effects on drasavo tiles and other tile content types
/// </summary>
[System.Serializable]
public class ObjectEffectBase
{
    protected string _name;
    protected bool _enabled;

    /// <summary>
    /// Not serialized, so it is false after loading, and it is not carried over by the copy
    /// constructor.
    /// </summary>
    [System.NonSerialized]
    private bool _effectDisableProcessed;


    public ObjectEffectBase(string name)
    {
        _name = name;
        _enabled = true;
    }

    /// <summary>
    /// Copies the name and enabled state only; the new instance starts with _effectDisableProcessed
    /// false.
    /// </summary>
    public ObjectEffectBase(ObjectEffectBase other)
    {
        _name = other._name;
        _enabled = other._enabled;
    }

    /// NAME
    public string Name
	{
        get
		{
            return _name;
		}
	}


    /// ENABLED
    public void SetEnabled(bool val)
    {
        _enabled = val;
        // Clearing the flag on every enable or disable lets whoever handles a disable act again
        // after the next change, then mark it with SetEffectDisableProcessed.
        _effectDisableProcessed = false;
    }

    public bool Enabled
	{
        get
		{
            return _enabled;
		}
	}
    
    /// <summary>
    /// The base accepts every preset; subclasses narrow this by returning false for preset kinds
    /// they cannot drive.
    /// </summary>
    public virtual bool ValidEffectForContentType(DrasavoTilePresetBase preset)
	{
        return true;
	}

    public bool EffectDisableProcessed
	{
        get
		{
            return _effectDisableProcessed;
		}
	}

    public void SetEffectDisableProcessed()
	{
        _effectDisableProcessed = true;
	}
}



/// <summary>
/// Repeatedly blinks the object
/// </summary>
[System.Serializable]
public class ObjectEffectBlink : ObjectEffectBase
{
    private float _speed;

    public ObjectEffectBlink() : base("Blink")
    {
        _speed = 2f;
    }

    public ObjectEffectBlink(ObjectEffectBlink other) : base(other)
    {
        _speed = other._speed;
    }

    public float Speed
    {
        get { return _speed; }
    }

    public void SetSpeed(float val)
    {
        _speed = val;
    }
}



/// <summary>
/// Makes the object play content when double clicked
/// </summary>
[System.Serializable]
public class ObjectEffectDoubleClick : ObjectEffectBase
{
    private string _relativepath;

    public ObjectEffectDoubleClick() : base("Double Click")
    {
        // Null means no content has been chosen yet.
        _relativepath = null;
    }

    public ObjectEffectDoubleClick(ObjectEffectDoubleClick other) : base(other)
    {
        _relativepath = other._relativepath;
    }

    public string ContentPath
    {
        get { return _relativepath; }
    }

    public void SetContentPath(string val)
    {
        _relativepath = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        // All objects can be interacted with so all objects can have this effect
        return true;
    }
}


/// <summary>
/// Object effect that repeatedly moves the object back and forth
/// </summary>
[System.Serializable]
public class ObjectEffectFloat : ObjectEffectBase
{
    private float _direction;
    private float _distance;
    private float _time;

    public ObjectEffectFloat() : base("Float")
    {
        _direction = 0f;
        _distance = 0.5f;
        _time = 1f;
    }

    /// <summary>
    /// The legacy vertical float becomes direction 0; its intensity becomes the distance and its
    /// time becomes the value exposed as Speed.
    /// </summary>
    public ObjectEffectFloat(TileEffectFloat legacy) : base("Float")
    {
        _direction = 0f;
        _distance = legacy.GetProperty1();
        _time = legacy.GetProperty2();
    }

    public ObjectEffectFloat(TileEffectHFloat legacy) : base("Float")
    {
        // The legacy horizontal float maps to direction 90 and otherwise converts like the
        // vertical one.
        _direction = 90f;
        _distance = legacy.GetProperty1();
        _time = legacy.GetProperty2();
    }

    public ObjectEffectFloat(ObjectEffectFloat other) : base(other)
    {
        _direction = other._direction;
        _distance = other._distance;
        _time = other._time;
    }

    public float Direction
    {
        get { return _direction; }
    }

    public void SetDirection(float val)
    {
        _direction = val;
    }

    public float Distance
	{
        get
		{
            return _distance;
		}
	}

    public void SetDistance(float val)
    {
        _distance = val;
    }

    /// <summary>
    /// Returns the stored time value under the name Speed, so units follow whatever the time field
    /// holds.
    /// </summary>
    public float Speed
    {
        get { return _time; }
    }

    public void SetSpeed(float val)
    {
        _time = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        // Every preset except tileable ones is accepted.
        return (preset is DrasavoTilePresetTileable) ? false : true;
    }
}


/// <summary>
/// Repeatedly scrolls a repeatable sprite's line to create an effect
/// </summary>
[System.Serializable]
public class ObjectEffectLineScroll : ObjectEffectBase
{
    private float _speed;
    private bool _reverse;

    public ObjectEffectLineScroll() : base("Line Scroll")
    {
        _speed = 0.1f;
        _reverse = false;
    }

    public ObjectEffectLineScroll(ObjectEffectLineScroll other) : base(other)
    {
        _speed = other._speed;
        _reverse = other._reverse;
    }

    public float Speed
    {
        get { return _speed; }
    }

    public void SetSpeed(float val)
    {
        _speed = val;
    }

    public bool Reverse
    {
        get { return _reverse; }
    }

    public void SetReverse(bool val)
    {
        _reverse = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        // Only repeatable presets are accepted.
        return (preset is DrasavoTilePresetRepeatable) ? true : false;
    }
}


/// <summary>
/// Periodically scales the object to pulses
/// </summary>
[System.Serializable]
public class ObjectEffectPulse : ObjectEffectBase
{
    private float _scaleAmount;
    private float _offTime;
    private float _onTime;

    public ObjectEffectPulse() : base("Pulse")
    {
        _scaleAmount = 1.5f;
        _offTime = 2.5f;
        _onTime = .5f;
    }

    public ObjectEffectPulse(ObjectEffectPulse other) : base(other)
    {
        _scaleAmount = other._scaleAmount;
        _offTime = other._offTime;
        _onTime = other._onTime;
    }

    public float ScaleAmount
    {
        get { return _scaleAmount; }
    }

    public void SetScaleAmount(float val)
    {
        _scaleAmount = val;
    }

    public float OffTime
    {
        get { return _offTime; }
    }

    public void SetOffTime(float val)
    {
        _offTime = val;
    }

    public float OnTime
    {
        get { return _onTime; }
    }

    public void SetOnTime(float val)
    {
        _onTime = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        // Both tileable and repeatable presets are rejected.
        return ((preset is DrasavoTilePresetTileable) || (preset is DrasavoTilePresetRepeatable)) ? false : true;
    }
}



/// <summary>
/// Repeatedly rotates the object visually (rotation doesn't mark a map edit has occurred)
/// </summary>
[System.Serializable]
public class ObjectEffectRotate : ObjectEffectBase
{
	private float _speed;
    private bool _clockwise;
	
	public ObjectEffectRotate() : base("Rotate")
    {
        _speed = 30f;
        _clockwise = true;
    }

    public ObjectEffectRotate(TileEffectRotate legacy) : base("Rotate")
    {
        _speed = legacy.GetProperty1();
        _clockwise = true;
        // The legacy value is signed: for example −20 becomes speed 20 with _clockwise false, and
        // 20 becomes speed 20 with _clockwise true.
        if (_speed < 0)
		{
            _clockwise = false;
            _speed = -_speed;
		}
    }

    public ObjectEffectRotate(ObjectEffectRotate other) : base(other)
    {
        _speed = other._speed;
        _clockwise = other._clockwise;
    }

    public float Speed
	{
        get { return _speed; }
	}

    public void SetSpeed(float val)
    {
        _speed = val;
    }

    public bool Clockwise
	{
        get { return _clockwise; }
	}

    public void SetClockwise(bool val)
    {
        _clockwise = val;
    }

    public float TrueSpeed
    {
        get
		{
            // Clockwise returns a negative value: speed 30 with clockwise gives −30. A legacy
            // value of 20 therefore comes out as −20 here, and −20 as 20.
            return (_clockwise) ? -_speed : _speed;
		}
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        return (preset is DrasavoTilePresetTileable) ? false : true;
    }
}



/// <summary>
/// Repeatedly rotates the object visually (rotation doesn't mark a map edit has occured)
/// </summary>
[System.Serializable]
public class ObjectEffectRotatePivot : ObjectEffectBase
{
	private float _speed;
    private bool _clockwise;
	
	public ObjectEffectRotatePivot() : base("Pivot Rotate")
    {
        _speed = 30f;
        _clockwise = true;
    }

    /// <summary>
    /// Uses the same sign conversion as ObjectEffectRotate; the legacy pivot value from
    /// GetProperty2 is not read.
    /// </summary>
    public ObjectEffectRotatePivot(TileEffectRotate legacy) : base("Pivot Rotate")
    {
        _speed = legacy.GetProperty1();
        _clockwise = true;
        if (_speed < 0)
		{
            _clockwise = false;
            _speed = -_speed;
		}
    }

    public ObjectEffectRotatePivot(ObjectEffectRotatePivot other) : base(other)
    {
        _speed = other._speed;
        _clockwise = other._clockwise;
    }

    public float Speed
	{
        get { return _speed; }
	}

    public void SetSpeed(float val)
    {
        _speed = val;
    }

    public bool Clockwise
	{
        get { return _clockwise; }
	}

    public void SetClockwise(bool val)
    {
        _clockwise = val;
    }

    public float TrueSpeed
    {
        get
		{
            return (_clockwise) ? -_speed : _speed;
		}
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        return (preset is DrasavoTilePresetTileable) ? false : true;
    }
}



/// <summary>
/// Repeatedly shakes the object visually
/// </summary>
[System.Serializable]
public class ObjectEffectShake : ObjectEffectBase
{
    private float _intensity;

    public ObjectEffectShake() : base("Shake")
    {
        _intensity = 1.0f;
    }

    public ObjectEffectShake(TileEffectShake legacy) : base("Shake")
    {
        // Takes the legacy intensity unchanged, so a legacy default of 0.25 stays 0.25 instead of
        // becoming this class's default of 1.0.
        _intensity = legacy.GetProperty1();
    }

    public ObjectEffectShake(ObjectEffectShake other) : base(other)
    {
        _intensity = other._intensity;
    }

    public float Intensity
    {
        get { return _intensity; }
    }

    public void SetIntensity(float val)
    {
        _intensity = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        return (preset is DrasavoTilePresetTileable) ? false : true;
    }
}



/// <summary>
/// Plays a sound whenever the chosen trigger occurs on a tile
/// </summary>
[System.Serializable]
public class ObjectEffectSoundTrigger : ObjectEffectBase
{
    /// <summary>
    /// The trigger is stored as its enum value, so reordering or inserting members changes what
    /// saved effects mean when loaded.
    /// </summary>
    public enum Trigger
    {
        Hide,
        Unhide,
        StartMove,
        EndMove,
        StartRotate,
        EndRotate,
        Placed,
        Deleted,
        LightOn,
        LightOff,
        AnimationStart,
        BarrierToggleOn,
        BarrierToggleOff
    }

    private string _sfxRelativepath;
    private Trigger _trigger;
    private bool _triggerableWhenHidden;
    private bool _variableSound;

    public ObjectEffectSoundTrigger() : base("Sound Trigger")
    {
        _sfxRelativepath = null;
        // Hide is the first enum member, so it matches the value a fresh field would have anyway.
        _trigger = ObjectEffectSoundTrigger.Trigger.Hide;   // default
        _triggerableWhenHidden = true;
        _variableSound = false;
    }

    public ObjectEffectSoundTrigger(ObjectEffectSoundTrigger other) : base(other)
    {
        _sfxRelativepath = other._sfxRelativepath;
        _trigger = other._trigger;
        _triggerableWhenHidden = other._triggerableWhenHidden;
        _variableSound = other._variableSound;
    }

    public Trigger EffectTrigger
    {
        get { return _trigger; }
    }

    public void SetTrigger(Trigger val)
    {
        _trigger = val;
    }

    public string SFXPath
	{
        get { return _sfxRelativepath; }
	}

    public void SetSFXPath(string val)
    {
        _sfxRelativepath = val;
    }

    public bool TriggerableWhenHidden
	{
        get
		{
            return _triggerableWhenHidden;
		}
	}

	public void SetTriggerableWhenHidden(bool val)
	{
        _triggerableWhenHidden = val;
	}

    public bool VariableSound
    {
        get
        {
            return _variableSound;
        }
    }

    public void SetVariableSound(bool val)
    {
        _variableSound = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        // All objects can trigger this so all content can have this object effect
        return true;
    }
}



/// <summary>
/// Repeatedly scrolls the UVs of a tileable sprite to create an effect
/// </summary>
[System.Serializable]
public class ObjectEffectTileScroll : ObjectEffectBase
{
    private float _direction;
    private float _speed;

    public ObjectEffectTileScroll() : base("Tile Scroll")
    {
        _direction = 0;
        _speed = 1.0f;
    }

    public ObjectEffectTileScroll(TileEffectTileScroll legacy) : base("Tile Scroll")
    {
        // Converts legacy x/y scroll speeds into a direction and a magnitude.
        float xSpeed = legacy.GetProperty1();
        float ySpeed = legacy.GetProperty2();
        Vector2 vec = new Vector2(xSpeed, ySpeed);
        // SignedAngle gives a value in (−180, 180], which is shifted by 180 and wrapped into [0,
        // 360). For example, the legacy defaults (1.28, 1.28) give an angle of 45, so direction
        // 225 and speed about 1.81, and (0, 1) gives direction 180.
        _direction = (180 + Vector2.SignedAngle(vec, Vector2.up)) % 360;
        _speed = Vector2.Distance(Vector2.zero, vec);
    }

    public ObjectEffectTileScroll(ObjectEffectTileScroll other) : base(other)
    {
        _direction = other._direction;
        _speed = other._speed;
    }

    public float Direction
    {
        get { return _direction; }
    }

    public void SetDirection(float val)
    {
        _direction = val;
    }

    public float Speed
    {
        get { return _speed; }
    }

    public void SetSpeed(float val)
    {
        _speed = val;
    }

    public override bool ValidEffectForContentType(DrasavoTilePresetBase preset)
    {
        // Only tileable presets are accepted; this is the reverse of most other effects.
        return (preset is DrasavoTilePresetTileable) ? true : false;
    }
}



/// <summary>
/// Repeatedly switches the object's light on and off
/// </summary>
[System.Serializable]
public class ObjectEffectLightBlink : ObjectEffectBase
{
    private float _speed;

    public ObjectEffectLightBlink() : base("Light Blink")
    {
        _speed = 2f;
    }

    public ObjectEffectLightBlink(ObjectEffectLightBlink other) : base(other)
    {
        _speed = other._speed;
    }
}



/// <summary>
/// Makes the object's light flicker
/// </summary>
[System.Serializable]
public class ObjectEffectLightFlicker : ObjectEffectBase
{
    /// <summary>
    /// Carries no settings beyond the name and enabled flag from the base.
    /// </summary>
    public ObjectEffectLightFlicker() : base("Light Flicker")
    {
    }

    public ObjectEffectLightFlicker(ObjectEffectLightFlicker other) : base(other)
    {
    }
}
