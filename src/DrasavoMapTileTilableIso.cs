/*
 * Stores an isometric-grid fill as an array of outline points plus transparency, hue, saturation
 * and brightness values. The points are assigned through Points and read back as Vector2 through
 * PointsAsV2List. SetAllVariables and CreateMapTile do no scene work.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTileTilableIso : DrasavoMapTileBase
{
    private SVector2[] _IsoPoints;
    private float _transparency;

    private float _hue = 0.5f;
    private float _saturation = 0.5f;
    private float _brightness = 0.5f;
    private float _opacity = 1f;

    public DrasavoMapTileTilableIso(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapTileTilableIso(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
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
        get => _IsoPoints;
        // Stores the caller's array itself, not a copy.
        set => _IsoPoints = value;
    }

    public List<Vector2> PointsAsV2List
    {
        get
        {
            List<Vector2> retVal = new List<Vector2>();

            // Points must be assigned first. Each call builds a new list in the array's order.
            for (int i = 0; i < _IsoPoints.Length; i++)
            {
                retVal.Add(_IsoPoints[i].ToVector2());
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
