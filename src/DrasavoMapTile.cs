/*
 * Stores one placed tile's look and behaviour on top of the shared base data: light settings, hue,
 * saturation, brightness and opacity, flips, multi-level height, group number and linked sound
 * names. The constructors choose the starting state: from a preset alone, positioned from a scene
 * object, marked multi-level, or copied from another tile through Duplicate. On load,
 * SetDefaultValues fills in fields an older save lacks, and SetCorrectScale then folds the legacy
 * _size into the base _scale.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTile : DrasavoMapTileBase
{
    private bool _isLight = false;
    private float _lightRadius = 14.4f;
    private SVector3 _lightColor;

    /// <summary>
    /// Older scale value. After a load, SetCorrectScale moves it into _scale when _scale is still
    /// 1.
    /// </summary>
    private float _size = 1f;

    private float _hue = 0.5f;
    private float _saturation = 0.5f;
    private float _brightness = 0.5f;
    private float _opacity = 1f;

    private string _linkedSFXName;
    private string _linkedSFXPack;
    private string _linkedSFXCreator;

    private string _linkedAmbienceName;
    private string _linkedAmbiencePack;
    private string _linkedAmbienceCreator;

    private bool _flippedH = false;
    private bool _flippedV = false;
    private bool _isMultiLevelObject = false;
    private int _multiLevelObjectValue = 0;
    private int _groupNo = -1;
    private bool _lightThroughFog = false;



    public DrasavoMapTile(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapTile(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }
    /// <summary>
    /// Only this constructor turns the multi-level flag on and stores a height.
    /// </summary>
    public DrasavoMapTile(PresetTile tile, GameObject baseObj, int multiLevel) : base(tile, baseObj)
    {
        _isMultiLevelObject = true;
        _multiLevelObjectValue = multiLevel;
    }

    public DrasavoMapTile(PresetTile tile, GameObject baseObj, DrasavoMapTile duplicate) : base(tile, baseObj)
    {
        Duplicate(duplicate);
    }

    /// <summary>
    /// Copies transform, light, flip, colour and multi-level settings, then the base's hidden,
    /// level, shadow, lock and pivot values. Preset, image, sorting order, group number, size and
    /// linked sounds are not taken from the source.
    /// </summary>
    public void Duplicate(DrasavoMapTile duplicate)
    {
        gi = duplicate.gi;        
        _scale = duplicate._scale;
        _position = duplicate._position;

        _isLight = duplicate._isLight;
        _lightColor = duplicate._lightColor;
        _lightRadius = duplicate._lightRadius;

        _flippedH = duplicate._flippedH;
        _flippedV = duplicate._flippedV;

        _hue = duplicate._hue;
        _saturation = duplicate._saturation;
        _brightness = duplicate._brightness;
        _opacity = duplicate._opacity;

        _multiLevelObjectValue = duplicate._multiLevelObjectValue;
        _isMultiLevelObject = duplicate._isMultiLevelObject;
        _lightThroughFog = duplicate._lightThroughFog;

        base.Duplicate(duplicate);
    }

    #region Setters

    public override void SetAllVariables()
    {
    }

    public override void SetEmbeddedMedia()
    {
    }

    public void SetPosition(Vector3 position)
    {
        // Only x and y are kept.
        _position = new SVector2((Vector2)position);
    }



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

    #region Getters
    public bool HasLight()
    {
        return _isLight;
    }

    public Color GetLightColor()
    {
        // A light colour that was never set is null, so a fixed fallback colour is returned.
        if (_lightColor != null)
        {
            Vector3 v3 = _lightColor.ToVector3();
            return new Color(v3.x, v3.y, v3.z);
        }
        else
        {
            return new Color(0.341f, 0.318f, 0.071f);
        }
    }

    public float Hue
    {
        get => _hue;
    }
    public float Saturation
    {
        get => _saturation;
    }
    public float Brightness
    {
        get => _brightness;
    }
    public float Opacity
    {
        get => _opacity;
    }

    public float GetLightRadius()
    {
        return _lightRadius;
    }

    public bool GetLightThroughFog
    {
        get => _lightThroughFog;
    }

    public bool FlippedH
    {
        get => _flippedH;
    }
    public bool FlippedV
    {
        get => _flippedV;
    }
    #endregion

    public void SetLightEnabled(bool enabled)
    {
        _isLight = enabled;
    }
    public void SetLightColor(Color c)
    {
        // Only r, g and b are stored. GetLightColor rebuilds the colour with alpha 1.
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

    public void SetLinkedSFX(SoundEffect sfx)
    {
        // Only name and pack are stored, and the creator field keeps its old value. Passing a null
        // sfx throws.
        _linkedSFXName = sfx.Name;
        _linkedSFXPack = sfx.Pack;
    }

    public void SetLinkedAmbience(AmbientEffect amb)
    {
        _linkedAmbienceName = amb.Name;
        _linkedAmbiencePack = amb.Pack;
    }

    public Color GetSpriteColor()
    {
        // The channels carry hue, saturation, brightness and opacity rather than RGB, so the
        // defaults give (0.5, 0.5, 0.5, 1).
        return new Color(_hue, _saturation, _brightness, _opacity);
    }
    
    public bool IsMultiLevel
    {
        get => _isMultiLevelObject;
    }
    public int MultiLevelHeight
    {
        get => _multiLevelObjectValue;
    }
    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }

    /// <summary>
    /// Runs before saved fields are read, so these values stand only for fields the save lacks.
    /// </summary>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        _hue = 0.5f;
        _saturation = 0.5f;
        _brightness = 0.5f;
        _opacity = 1f;
        _hasDropShadow = true;
        _isMultiLevelObject = false;
        _groupNo = -1; //Default
        _lightRadius = 14.4f;
        _lightThroughFog = false;
        _size = 1f;
    }

    /// <summary>
    /// For example, _size 2 with _scale 1 ends as _scale 2. _size 0 with _scale 0 makes both 1. An
    /// explicit _scale of 0.8 is left alone.
    /// </summary>
    [OnDeserialized]
    void SetCorrectScale(StreamingContext context)
    {
        if (_size == 0)
        {
            _size = 1;
        }

        if(_scale == 0)
        {
            _scale = 1;
        }

        if(_scale == 1)
        {
            _scale = _size;
        }
    }
}
