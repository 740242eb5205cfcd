/*
 * Describes a line-shaped preset, such as a wall or barrier, as a list of points plus width, end
 * tapers, texture mode, scroll and fade settings. Setters that change geometry (points, width,
 * tapers) call ShapeUpdateRequired. Setters that only change appearance (texture mode, scroll,
 * fade) call RendererUpdateRequired. Constructors either copy another repeatable's values, with
 * fresh point objects, or apply the line defaults in SetExtraDefaultParameters. After loading, the
 * pivot is folded into the position and the points are shifted to match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoTilePresetRepeatable : DrasavoTilePresetBase
{
    private List<SVector2> _points;
    private float _width;
    private bool _worldSpaceTexture;
    private float _tileScale;
    
    private float _scrollPos; // Used for animated walls

    /// <summary>
    /// Both tapers start at 1, the same value that SetExtraDefaultParameters and SetCorrectValues
    /// give them.
    /// </summary>
    private float _startTaper = 1;
    private float _endTaper = 1;

    private bool _fadeLine;
    private bool _fadeLineFlipDirection;
    private float _fadeStartPoint = 0.5f;



    public DrasavoTilePresetRepeatable(DrasavoTileUpgrade tile) : base(tile)
    {
        SetExtraDefaultParameters();
    }

    /// <summary>
    /// Each point is copied into a new SVector2, so moving a point of one preset never moves the
    /// other's.
    /// </summary>
    public DrasavoTilePresetRepeatable(DrasavoTilePresetBase copy, bool copySortOrder = false) : base(copy, copySortOrder)
    {
        if (copy is DrasavoTilePresetRepeatable)
        {
            var original = copy as DrasavoTilePresetRepeatable;

            _width = original._width;
            _points = new List<SVector2>();

            for (int i = 0; i < original._points.Count; i++)
            {
                _points.Add(new SVector2(original._points[i].x, original._points[i].y));
            }

            _worldSpaceTexture = original.WorldSpaceTexture;
            _tileScale = original._tileScale;
            _startTaper = original._startTaper;
            _endTaper = original._endTaper;
            _scrollPos = original._scrollPos;
            _fadeLine = original._fadeLine;
            _fadeLineFlipDirection = original._fadeLineFlipDirection;
            _fadeStartPoint = original._fadeStartPoint;
        }
        else
        {
            SetExtraDefaultParameters();
        }
    }

    /// <summary>
    /// Width is set after SetExtraDefaultParameters, which would otherwise overwrite it with the
    /// 0.1875 default. The barrier names and pack are set only when barrier is true.
    /// </summary>
    public DrasavoTilePresetRepeatable(bool barrier, float width) : base("", "", "", DrasavoTile.TileType.Barrier, DrasavoTileUpgrade.TileCategory.Image)
    {
        if (barrier) // Then we're making a new level preset for the barrier
        {
            _tileName = "Barrier";
            _name = "Barrier";

            _tilePack = "MastersToolkit";
            _tileCreator = "Quavobex";

            _blocksLight = false;
        }
        SetExtraDefaultParameters();
        _width = width;
    }

    public DrasavoTilePresetRepeatable(DrasavoTileMeta meta) : base(meta)
    {
        SetExtraDefaultParameters();
    }

    /// <summary>
    /// Expects other to be a repeatable; copies the line settings and rebuilds the point list from
    /// new SVector2 copies.
    /// </summary>
    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        DrasavoTilePresetRepeatable preset = other as DrasavoTilePresetRepeatable;
        base.CopyValuesFromOtherPreset(other, copyTile);
        _width = preset._width;
        _points = new List<SVector2>();
        _worldSpaceTexture = preset.WorldSpaceTexture;
        _tileScale = preset._tileScale;
        _startTaper = preset._startTaper;
        _endTaper = preset._endTaper;
        _scrollPos = preset._scrollPos;
        _fadeLine = preset._fadeLine;
        _fadeStartPoint = preset._fadeStartPoint;
        _fadeLineFlipDirection = preset._fadeLineFlipDirection;
        for (int i = 0; i < preset._points.Count; i++)
        {
            _points.Add(new SVector2(preset._points[i].x, preset._points[i].y));
        }
    }

    /// <summary>
    /// Placement type becomes Line only when it is still Undefined, so a type already set by the
    /// base constructor is kept. Drop shadow gets its own strength of 1 and distance of 0 rather
    /// than the map defaults.
    /// </summary>
    void SetExtraDefaultParameters()
    {
        if (_defaultPlacementType == MapOptions.ObjectPlacementType.Undefined)
        {
            _defaultPlacementType = MapOptions.ObjectPlacementType.Line;
        }
        // Stats
        _width = 0.1875f;
        _points = new List<SVector2>();
        _worldSpaceTexture = false;
        _startTaper = 1;
        _endTaper = 1;
        _scrollPos = 0;
        _fadeLine = false;
        _fadeLineFlipDirection = false;
        _fadeStartPoint = 0.5f;
        DropShadowProperties._shadowStrengthUsesMapDefault = false;
        DropShadowProperties._shadowStrength = 1;
        DropShadowProperties._shadowDistanceUsesMapDefault = false;
        DropShadowProperties._shadowDistance = 0;
    }

    /// <summary>
    /// Passes the current _scale back with update false, so the size argument does not change the
    /// scale of a line preset.
    /// </summary>
    public override void SetScale(SVector2 size, bool update = true)
    {
        base.SetScale(_scale, false);
    }

    /// <summary>
    /// pos may range from 0 to Count, where Count appends; List.Insert throws outside that range.
    /// </summary>
    public void AddPoint(SVector2 point, int pos)
    {
        _points.Insert(pos, new SVector2(point.x, point.y));
        ShapeUpdateRequired();
    }

    public void RemovePoint(int point)
    {
        // point is an index, and RemoveAt throws if it lies outside 0 to Count - 1.
        _points.RemoveAt(point);
        ShapeUpdateRequired();
    }

    public List<SVector2> Points
    {
        get { return _points; }
    }

    /// <summary>
    /// Null input clears the line to an empty list. Unlike AddPoint or RemovePoint, no shape update
    /// is raised here.
    /// </summary>
    public void SetPoints(Vector2[] points)
    {
        if (points == null)
        {
            _points = new List<SVector2>();
            return;
        }
        List<SVector2> pts = new List<SVector2>();
        foreach (var pt in points)
        {
            pts.Add(new SVector2(pt));
        }
        _points = pts;
    }

    public void SetPoints(Vector3[] points)
    {
        if (points == null)
        {
            _points = new List<SVector2>();
            return;
        }
        List<SVector2> pts = new List<SVector2>();
        foreach (var pt in points)
        {
            pts.Add(new SVector2(pt));
        }
        _points = pts;
    }

    /// <summary>
    /// Keeps points 0 to index inclusive, with index clamped to the last point; five points and
    /// index 2 keep three, while index 9 keeps all five.
    /// </summary>
    public void CullToPointIndex(int index)
    {
        List<SVector2> kept = new List<SVector2>();
        index = Mathf.Clamp(index, 0, _points.Count - 1);
        for (int i = 0; i <= index; i++)
        {
            kept.Add(_points[i]);
        }
        _points = kept;
        ShapeUpdateRequired();
    }

    /// <summary>
    /// Keeps points from index to the end, with index clamped into range; five points and index 3
    /// keep points 3 and 4.
    /// </summary>
    public void CullFromPointIndex(int index)
    {
        List<SVector2> kept = new List<SVector2>();
        index = Mathf.Clamp(index, 0, _points.Count - 1);
        for (int i = index; i < _points.Count; i++)
        {
            kept.Add(_points[i]);
        }
        _points = kept;
        ShapeUpdateRequired();
    }

    /// <summary>
    /// Builds a new list of the same point objects in reverse order, then marks the shape for
    /// update.
    /// </summary>
    public void ReversePoints()
    {
        List<SVector2> reversed = new List<SVector2>();
        for (int i = _points.Count - 1; i >= 0; i--)
        {
            reversed.Add(_points[i]);
        }
        _points = reversed;
        ShapeUpdateRequired();
    }

    /// <summary>
    /// Mirrors across the y axis by negating x, building new point objects.
    /// </summary>
    public void FlipPointsX()
    {
        List<SVector2> flipped = new List<SVector2>();
        for (int i = 0; i < _points.Count; i++)
        {
            flipped.Add(new SVector2(-_points[i].x, _points[i].y));
        }
        _points = flipped;
        ShapeUpdateRequired();
    }

    public void FlipPointsY()
    {
        List<SVector2> flipped = new List<SVector2>();
        for (int i = 0; i < _points.Count; i++)
        {
            flipped.Add(new SVector2(_points[i].x, -_points[i].y));
        }
        _points = flipped;
        ShapeUpdateRequired();
    }

    public float Width
    {
        get { return _width; }
    }

    public void SetWidth(float value)
    {
        _width = value;
        ShapeUpdateRequired();
    }

    public bool WorldSpaceTexture
    {
        get { return _worldSpaceTexture; }
    }

    public void SetWorldSpaceTexture(bool value)
    {
        _worldSpaceTexture = value;
        RendererUpdateRequired();
    }

    public float WorldTextureScale
    {
        get { return _tileScale; }
    }

    /// <summary>
    /// Unlike the other appearance setters, this raises no renderer update.
    /// </summary>
    public void SetWorldSpaceTextureScale(float value)
    {
        _tileScale = value;
    }

    public void ToggleWorldspaceTexture()
    {
        SetWorldSpaceTexture(!_worldSpaceTexture);
    }

    public float StartTaper
    {
        get { return _startTaper; }
    }

    public void SetStartTaper(float value)
    {
        _startTaper = value;
        ShapeUpdateRequired();
    }

    public float EndTaper
    {
        get { return _endTaper; }
    }

    public void SetEndTaper(float value)
    {
        _endTaper = value;
        ShapeUpdateRequired();
    }

    public float ScrollPosition
    {
        get { return _scrollPos; }
    }

    public void SetScrollPosition(float value)
    {
        _scrollPos = value;
        RendererUpdateRequired();
    }

    public bool FadeLineOut
    {
        get { return _fadeLine; }
    }

    public void SetFadeLine(bool value)
    {
        _fadeLine = value;
        RendererUpdateRequired();
    }
    
    public bool FadeLineDirectionFlipped
    {
        get { return _fadeLineFlipDirection; }
    }

    public void SetFadeLineDirectionFlipped(bool value)
    {
        _fadeLineFlipDirection = value;
        RendererUpdateRequired();
    }

    public float FadeStartPoint
    {
        get { return _fadeStartPoint; }
    }

    public void SetFadeStartPoint(float value)
    {
        _fadeStartPoint = value;
        RendererUpdateRequired();
    }

    /// <summary>
    /// Runs only when the position is exactly (0, 0). The pivot moves into the position and each
    /// point is shifted by it in place. For example, pivot (2, 3) and point (5, 5) become position
    /// (2, 3), pivot (0, 0) and point (3, 2).
    /// </summary>
    public void CorrectPivotOffset()
    {
        if (_position.x == 0 && _position.y == 0)
        {
            _position.x += _pivot.x;
            _position.y += _pivot.y;
            _pivot = new SVector2(0, 0);
            foreach (var item in _points)
            {
                item.x -= _position.x;
                item.y -= _position.y;
            }
        }
    }

    #region Equality

    /// <summary>
    /// Compares only the shared preset fields; points, width and the other line settings do not
    /// affect equality.
    /// </summary>
    public static bool operator ==(DrasavoTilePresetRepeatable s1, DrasavoTilePresetRepeatable s2)
    {
        if (s1 is null)
        {
            return s2 is null;
        }

        if (s2 is null)
        {
            return false;
        }

        return s1._name == s2._name
            && s1._tileName == s2._tileName
            && s1._tilePack == s2._tilePack
            && s1._tileCreator == s2._tileCreator
            && s1._tilePath == s2._tilePath
            && s1._tileType == s2._tileType
            && s1._category == s2._category
            && s1._sortingOrder == s2._sortingOrder
            && s1._position == s2._position
            && s1._mapLevel == s2._mapLevel
            && s1._defaultPlacementType == s2._defaultPlacementType
            ;
    }

    public static bool operator !=(DrasavoTilePresetRepeatable s1, DrasavoTilePresetRepeatable s2)
    {
        return !(s1 == s2);
    }

    /// <summary>
    /// An object whose exact type is DrasavoTilePresetBase is compared with the base operator; other
    /// types return false.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is null || obj.GetType() != GetType() && obj.GetType() != typeof(DrasavoTilePresetBase))
        {
            return false;
        }
        if (obj.GetType() == typeof(DrasavoTilePresetBase))
        {
            return (DrasavoTilePresetBase)this == (DrasavoTilePresetBase)obj;
        }
        return this == (DrasavoTilePresetRepeatable)obj;
    }

    public override int GetHashCode()
    {
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath + _tileType.ToString() + _category.ToString() + _sortingOrder.ToString() + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode();
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Runs before fields are read from the stream, so these values remain wherever the stored data
    /// has none.
    /// </summary>
    [OnDeserializing]
    public void SetCorrectValues(StreamingContext context)
    {
        _worldSpaceTexture = false;
        _startTaper = 1;
        _endTaper = 1;
    }

    /// <summary>
    /// Runs after all fields are read, when position, pivot and points hold their loaded values.
    /// </summary>
    [OnDeserialized]
    public void SetWallPositionCorrectly(StreamingContext context)
    {
        CorrectPivotOffset();
    }

    #endregion
}
