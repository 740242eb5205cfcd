/*
 * Stores a tiled fill's area size and its transparency, hue, saturation and brightness values.
 * SetAllVariables and CreateMapTile do no scene work.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTileTilable : DrasavoMapTileBase
{
    private SVector2 _size;
    private float _transparency;

    private float _hue = 0.5f;
    private float _saturation = 0.5f;
    private float _brightness = 0.5f;

    public DrasavoMapTileTilable(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapTileTilable(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }

    public override void SetAllVariables()
    {
    }

    /// <summary>
    /// Takes x and y of the vector as the fill size. This is separate from the base's single float
    /// scale set by SetScale(float).
    /// </summary>
    public void SetScale(Vector3 size)
    {
        _size = new SVector2((Vector2)size);
    }

    #region Getters
    public Vector2 Size
    {
        // Throws if SetScale(Vector3) never ran, because _size is then null.
        get => _size.ToVector2();
    }

    public void SetTransparency(float value)
    {
        _transparency = value;
    }

    public float Transparency
    {
        get => _transparency;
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
    #endregion

    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }
    /// <summary>
    /// Gives transparency 1 and mid-range colour values to loaded fills whose save lacks them.
    /// </summary>
    [OnDeserializing]
    void DefaultValues(StreamingContext context)
    {
        _transparency = 1;

        _hue = 0.5f;
        _saturation = 0.5f;
        _brightness = 0.5f;
    }
}
