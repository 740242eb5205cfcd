/*
 * Stores the settings of one animated tile placed on a map: light on/off, light colour, radius and
 * fog pass-through, horizontal and vertical flip, and hue, saturation, brightness and opacity
 * values, on top of the fields inherited from DrasavoMapTileBase. Setters write fields directly
 * and getters read them back. Duplicate copies settings field by field from another instance, and
 * the three-argument constructor runs it after the base constructor. Two serialization callbacks
 * run around deserialization: one sets defaults before the stored fields are written, the other
 * corrects a zero or unset scale afterwards.
 */
using UnityEngine;

/// <summary>
/// Class to hold data about an animated tile in our system
/// </summary>
[System.Serializable]
public class DrasavoMapAnimatedTile : DrasavoMapTileBase
{
    private bool _isLight;
    /// <summary>
    /// May be null; GetLightColor then returns a fixed default colour instead of reading this.
    /// </summary>
    private SVector3 _lightColor;
    private bool _flippedH, _flippedV;
    private bool _lightThroughFog;
    /// <summary>
    /// Read only by SetCorrectScale, where it seeds _scale when the deserialized scale is still 1.
    /// </summary>
    private float _size = 1;
    /// <summary>
    /// The same default is set again in SetDefaultValues, so a change here should be made in both
    /// places.
    /// </summary>
    private float _lightRadius = 14.4f;

    /// Color Data
    private float _hue = 0.5f;
    private float _saturation = 0.5f;
    private float _brightness = 0.5f;
    private float _opacity = 1.0f;

	public DrasavoMapAnimatedTile(PresetTile tile) : base(tile)
	{

	}

	/// <summary>
	/// Constructor for DrasavoMapTile that also assigns the base of the tile
	/// </summary>
	public DrasavoMapAnimatedTile(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
	{

	}

    /// <summary>
    /// Default constructor used for duplicate function to guarantee a complete deep copy
    /// </summary>
    public DrasavoMapAnimatedTile(PresetTile tile, GameObject baseObj, DrasavoMapAnimatedTile duplicate) : base(tile, baseObj)
    {
        // Runs after the base constructor, so the copied values replace whatever the base set for
        // the shared fields.
        Duplicate(duplicate);
    }

    /// <summary>
	/// Duplicates the settings of another animated tile (copies all values except ID and PresetId)
	/// </summary>
	public void Duplicate(DrasavoMapAnimatedTile duplicate)
    {
        // Inherited fields such as scale, position, visibility, shadows, lock and map level are
        // copied along with this class's own fields; _size is not copied.
        this.gi = duplicate.gi;
        this._scale = duplicate._scale;
        this._position = duplicate._position;
        this._isLight = duplicate._isLight;
        this._lightColor = duplicate._lightColor;
        this._lightRadius = duplicate._lightRadius;
        this._flippedH = duplicate._flippedH;
        this._flippedV = duplicate._flippedV;
        this._lightThroughFog = duplicate._lightThroughFog;
        this._hue = duplicate._hue;
        this._saturation = duplicate._saturation;
        this._brightness = duplicate._brightness;
        this._opacity = duplicate._opacity;
        this._hidden = duplicate._hidden;
        this._hasDropShadow = duplicate._hasDropShadow;
        this._hasShadow = duplicate._hasShadow;
        this._locked = duplicate._locked;
        this._mapLevel = duplicate._mapLevel;
    }

	#region HELPER FUNCTIONS
	/// <summary>
	/// Sets all the variables of the animated tile when saved by a map
	/// </summary>
	public override void SetAllVariables()
	{
        
	}

	public override void SetEmbeddedMedia()
    {
    }

    public void SetPosition(Vector3 position)
	{
        _position = new SVector2(position);
	}


    #endregion

    #region SETTERS

    /// <summary>
    /// No clamping is done here or in the other colour setters; the caller must keep values in
    /// whatever range the renderer expects.
    /// </summary>
    public void SetOpacity(float value)
	{
        _opacity = value;
	}

    public void SetHue(float hue)
	{
        _hue = hue;
	}

    public void SetSaturation(float sat)
	{
        _saturation = sat;
	}

    public void SetBrightness(float brightness)
	{
        _brightness = brightness;
	}

    #endregion

    #region GETTERS

    public float Opacity
    {
        get
		{
            return _opacity;
		}
    }

    public float Hue
    {
        get
        {
            return _hue;
        }
    }

    public float Saturation
    {
        get
        {
            return _saturation;
        }
    }

    public float Brightness
    {
        get
        {
            return _brightness;
        }
    }

    public bool FlippedH
	{
        get
		{
            return _flippedH;
		}
	}

    public bool FlippedV
    {
        get
        {
            return _flippedV;
        }
    }

    /// <summary>
    /// LIGHT
    /// </summary>
    public bool HasLight()
	{
        return _isLight;
	}

    public void SetLightEnabled(bool value)
    {
        _isLight = value;
    }

    public Color GetLightColor()
	{
        // A tile whose colour was never set, or was not present in the loaded data, falls back to
        // the default below.
        if (_lightColor != null)
        {
            Vector3 lColor = _lightColor.ToVector3();
            return new Color(lColor.x, lColor.y, lColor.z);
        }

        // Return the default light color
        return new Color(0.341f, 0.318f, 0.071f);
    }

    public void SetLightColor(Color c)
    {
        // Only r, g and b are kept, so any alpha in c is dropped and GetLightColor always returns
        // alpha 1.
        _lightColor = new SVector3(new Vector3(c.r, c.g, c.b));
    }

    public void SetLightRadius(float radius)
    {
        _lightRadius = radius;
    }

    public void SetLightThroughFog(bool ltf)
    {
        _lightThroughFog = ltf;
    }

    public Color GetSpriteColor()
    {
        // The channels are not RGB: r holds hue, g saturation, b brightness and a opacity, so the
        // defaults give (0.5, 0.5, 0.5, 1) and the consumer must convert them.
        return new Color(_hue, _saturation, _brightness, _opacity);
    }

    public float GetLightRadius()
	{
        return _lightRadius;
	}

    public bool GetLightThroughFog
    {
        get
        {
            return _lightThroughFog;
        }
    }

    /// <summary>
    /// Does no work and always reports success.
    /// </summary>
    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }

    #endregion

    #region DESERIALIZE FUNCTIONS

    /// <summary>
    /// Runs before the stored fields are written, so any field missing from the serialized data
    /// keeps these defaults rather than zero.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    void SetDefaultValues(System.Runtime.Serialization.StreamingContext context)
    {
        // Color Data
        _hue = 0.5f;
        _saturation = 0.5f;
        _brightness = 0.5f;
        _opacity = 1.0f;
        _hasDropShadow = false;
        _lightRadius = 14.4f;
        _size = 1;
    }

    /// <summary>
    /// Runs after loading. A scale of 0 becomes 1, and a scale of 1 is then replaced by _size. For
    /// example, stored _scale 0 and _size 2 gives 0, then 1, then 2, while a stored scale of 1.5 is
    /// kept as is.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized]
    void SetCorrectScale(System.Runtime.Serialization.StreamingContext context)
    {
        if (_size == 0)
        {
            _size = 1f;
        }

        if (_scale == 0)
        {
            _scale = 1f;
        }

        if (_scale == 1)
        {
            _scale = _size;
        }

    }

    #endregion
}
