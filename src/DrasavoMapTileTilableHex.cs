/*
 * Stores a hex-grid fill as an array of outline points plus transparency, hue, saturation and
 * brightness values. Other code assigns the points through Points and reads them back as Vector2
 * through PointsAsV2List. The scene-side methods do no work.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTileTilableHex : DrasavoMapTileBase
{
    private SVector2[] _hexPoints;
    private float _transparency;

    private float _hue = 0.5f;
    private float _saturation = 0.5f;
    private float _brightness = 0.5f;
    private float _opacity = 1f;

    public DrasavoMapTileTilableHex(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapTileTilableHex(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }

    public override void SetAllVariables()
    {
    }

    public void SetTransparency(float value)
    {
        _transparency = value;
    }

    #region Getters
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

    public SVector2[] Points
    {
        get => _hexPoints;
        // Stores the caller's array itself, not a copy.
        set => _hexPoints = value;
    }

    public List<Vector2> PointsAsV2List
    {
        get
        {
            List<Vector2> retVal = new List<Vector2>();

            // Points must be assigned first. Each call builds a new list in the array's order.
            for (int i = 0; i < _hexPoints.Length; i++)
            {
                retVal.Add(_hexPoints[i].ToVector2());
            }

            return retVal;
        }
    }
    #endregion

    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }
    /// <summary>
    /// Field initializers are skipped when a save is read back, so the defaults are set here and
    /// the saved values then overwrite them.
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
