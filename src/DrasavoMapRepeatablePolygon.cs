/*
 * Stores a repeatable polygon as a list of handle points plus a stroke width. SetAllVariables and
 * CreateMapTile do no scene work, so the class only carries data through save and load.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapRepeatablePolygon : DrasavoMapTileBase
{
    List<SVector2> handles;    

    public DrasavoMapRepeatablePolygon(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapRepeatablePolygon(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }

    public override void SetAllVariables()
    {
    }

    /// <summary>
    /// Converts each handle in order into a new list, so changing the result leaves the stored
    /// handles alone.
    /// </summary>
    public List<Vector2> GetHandlePositions()
    {
        List<Vector2> points = new List<Vector2>();

        for(int i = 0; i < handles.Count; i++)
        {
            points.Add(handles[i].ToVector2());
        }

        return points;
    }

    private float _width = 0.48f;
    public float Width
    {
        get => _width;
    }

    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }

    /// <summary>
    /// Gives both shadow flags and the width their defaults before the saved values overwrite them.
    /// </summary>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        _hasShadow = true;
        _hasDropShadow = true;
        _width = 0.48f;
    }
}
