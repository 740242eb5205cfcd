/*
 * Stores a wall as three handle points and a width. The setters keep only x and y,
 * GetHandlePosition reads the handles back by number, and the load callback turns both shadows on.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTileWall : DrasavoMapTileBase
{
    public SVector2 wallHandle1;
    public SVector2 wallHandle2;
    public SVector2 wallHandle3;

    private float _width = 0.48f;
    public float Width
    {
        get => _width;
    }

    public DrasavoMapTileWall(PresetTile tile) : base(tile)
    {
    }

    public DrasavoMapTileWall(PresetTile tile, GameObject baseObj) : base(tile, baseObj)
    {
    }

    public override void SetAllVariables()
    {
    }

    public void SetHandle1Position(Vector3 position)
    {
        wallHandle1 = new SVector2((Vector2)position);
    }

    public void SetHandle2Position(Vector3 position)
    {
        wallHandle2 = new SVector2((Vector2)position);
    }

    public void SetHandle3Position(Vector3 position)
    {
        wallHandle3 = new SVector2((Vector2)position);
    }

    /// <summary>
    /// Handles are numbered 1 to 3, and any other number falls back to handle 2, so handle 0
    /// returns the same point as handle 2. The result always has z 0.
    /// </summary>
    public Vector3 GetHandlePosition(int handle)
    {
        switch (handle)
        {
            case 1:
                return wallHandle1.ToVector2();
            case 2:
                return wallHandle2.ToVector2();
            case 3:
                return wallHandle3.ToVector2();
            default:
                return wallHandle2.ToVector2();
        }
    }

    public override bool CreateMapTile(bool embedded = false)
    {
        return true;
    }
    /// <summary>
    /// Sets the shadow flags and width before the saved fields are read, because initializers do
    /// not run on load.
    /// </summary>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        _hasShadow = true;
        _hasDropShadow = true;
        _width = 0.48f;
    }
}
