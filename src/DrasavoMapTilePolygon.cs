/*
 * Stores a polygon fill as a list of saved points with transparency, hue, saturation and
 * brightness values. CreateMapTile does no scene work, so the class mainly carries these values
 * through save and load.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTilePolygon : DrasavoMapTileBase
{
    List<SVector2> _points;
    private float _transparency;

    private float _hue = 0.5f;
    private float _saturation = 0.5f;
    private float _brightness = 0.5f;

    public DrasavoMapTilePolygon(PresetTile tile) : base(tile)
    {

    }

    public override void SetAllVariables()
    {
    }

    public void SetPolyPoints(List<SVector2> points)
    {
        // Keeps the caller's list itself, so later changes to that list show up here.
        _points = points;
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
    public List<SVector2> Points
    {
        get => _points;
    }

    public List<Vector2> PointsAsV2List
    {
        get
        {
            List<Vector2> retVal = new List<Vector2>();

            // Needs SetPolyPoints or a load to have supplied the list; a null list throws here.
            foreach (SVector2 s in _points)
            {
                retVal.Add(s.ToVector2());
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
    /// Loaded polygons lacking these fields get transparency 1 and mid-range colour values before
    /// the saved values are applied.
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
