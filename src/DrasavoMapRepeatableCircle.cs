/*
 * Keeps the saved settings of a repeatable circle: a radius set through SetRadius, a stroke width
 * and a centre point. SetAllVariables and CreateMapTile do no scene work.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapRepeatableCircle : DrasavoMapTileBase
{
    public DrasavoMapRepeatableCircle(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapRepeatableCircle(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }

    public override void SetAllVariables()
    {
    }

    private float _width = 0.48f;
    public float Width
    {
        get => _width;
    }

    private float _radius;
    public float Radius
    {
        get => _radius;
    }

    public void SetRadius(float dist)
    {
        _radius = dist;
    }

    SVector2 _centerPos;
    public Vector2 CenterPos
    {
        get
        {
            return _centerPos.ToVector2();
        }
    }

    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }

    /// <summary>
    /// Runs before saved fields are read, so shadows and the 0.48 width stand only for fields the
    /// save lacks.
    /// </summary>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        _hasShadow = true;
        _hasDropShadow = true;
        _width = 0.48f;
    }
}
