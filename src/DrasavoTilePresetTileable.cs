/*
 * Describes a tiled brush fill: the tile's offset, rotation and scale, the brush width and
 * softness, a noise mask with seed, scale and addition, and a list of points. Constructors either
 * read a placed tilable tile, copy another tileable preset, or apply the tile defaults in
 * SetExtraDefaultValues. Rotation, scale and noise setters raise RendererUpdateRequired. Offset
 * setters raise the OnUpdateTilePositionOffset event instead, and brush setters raise nothing.
 * Equality and hashing use only the shared preset fields.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoTilePresetTileable : DrasavoTilePresetBase
{
    // Transform
    protected SVector2 _tilePositionOffset;
    protected float _tileRotation;
    protected float _tileScale;

    protected float _brushWidth;
    protected bool _softBrush;

    // Noise
    protected bool _noise;
    protected float _noiseSeed;
    /// <summary>
    /// This 0.3 lasts only for constructors that skip SetExtraDefaultValues, such as the one taking
    /// DrasavoMapTileTilable; SetExtraDefaultValues sets 0.5.
    /// </summary>
    protected float _noiseScale = 0.3f;
    protected float _noiseAddition;

    // Point Lines 
    protected List<SVector2> _points;


    /// <summary>
    /// Copies the placed tile's scale, rotation, size and colour values, and resets the preset's
    /// own rotation to 0. The placement type is left as the base set it.
    /// </summary>
    public DrasavoTilePresetTileable(DrasavoMapTileTilable tile) : base(tile)
    {
        _tileScale = tile.Scale;
        _tileRotation = tile.Rotation;
        _tilePositionOffset = new SVector2(0, 0);
        _brushWidth = 2.56f;
        _rotation = 0;
        _scale = new SVector2(tile.Size);
        _hue = tile.Hue;
        _saturation = tile.Saturation;
        _brightness = tile.Brightness;
        _opacity = tile.Transparency;
        _points = new List<SVector2>();
    }

    public DrasavoTilePresetTileable(DrasavoTileUpgrade tile) : base(tile)
    {
        SetExtraDefaultValues();
    }

    public DrasavoTilePresetTileable(PresetTile tile) : base(tile)
    {
        SetExtraDefaultValues();
    }

    public DrasavoTilePresetTileable(DrasavoTileMeta meta) : base(meta)
    {
        SetExtraDefaultValues();
    }

    /// <summary>
    /// When copySortOrder is true, the sort order is set again from tile after the base constructor
    /// runs. A source that is not tileable gets the defaults instead.
    /// </summary>
    public DrasavoTilePresetTileable(DrasavoTilePresetBase tile, bool copySortOrder = false) : base(tile, copySortOrder)
    {
        if (tile is DrasavoTilePresetTileable)
        {
            var original = tile as DrasavoTilePresetTileable;

            _brushWidth = original._brushWidth;
            _tilePositionOffset = original._tilePositionOffset;
            _tileRotation = original._tileRotation;
            _tileScale = original._tileScale;
            _points = new List<SVector2>();
            _softBrush = original._softBrush;
            _noise = original._noise;
            _noiseScale = original._noiseScale;
            _noiseSeed = original._noiseSeed;
            _noiseAddition = original._noiseAddition;

            for (int i = 0; i < original._points.Count; i++)
            {
                _points.Add(original._points[i]);
            }
        }
        else
        {
            SetExtraDefaultValues();
        }
        if (copySortOrder)
        {
            _sortingOrder = tile.SortingOrder;
        }
    }

    /// <summary>
    /// Placement type becomes Tile only when it is still Undefined. _softBrush and _noiseAddition
    /// are not touched here and keep their field values.
    /// </summary>
    void SetExtraDefaultValues()
    {
        _tileRotation = 0;
        _tileScale = 1;
        _tilePositionOffset = new SVector2(0, 0);
        _brushWidth = 2.56f;
        _noise = false;
        _noiseScale = 0.5f;
        _noiseSeed = 0;
        _points = new List<SVector2>();
        if (_defaultPlacementType == MapOptions.ObjectPlacementType.Undefined)
        {
            _defaultPlacementType = MapOptions.ObjectPlacementType.Tile;
        }
    }

    // Copy values without creating a new level preset, good for when the tile is already set
    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        // Expects other to be a tileable. The point list is rebuilt as a new list, so adding or
        // removing points on either preset leaves the other's list unchanged.
        DrasavoTilePresetTileable preset = other as DrasavoTilePresetTileable;
        base.CopyValuesFromOtherPreset(other, copyTile);

        _brushWidth = preset._brushWidth;
        _tilePositionOffset = preset._tilePositionOffset;
        _tileRotation = preset._tileRotation;
        _tileScale = preset._tileScale;
        _points = new List<SVector2>();
        _softBrush = preset._softBrush;
        _noise = preset._noise;
        _noiseScale = preset._noiseScale;
        _noiseSeed = preset._noiseSeed;
        _noiseAddition = preset._noiseAddition;

        for (int i = 0; i < preset._points.Count; i++)
        {
            _points.Add(preset._points[i]);
        }
    }

    public SVector2 TileOffsetPosition
    {
        get { return _tilePositionOffset; }
    }

    public void SetTileOffsetPosition(SVector2 value)
    {
        _tilePositionOffset = value;
        // Listeners are told of every offset change, whether it comes through this setter or the
        // single-axis ones below.
        if (OnUpdateTilePositionOffset != null)
        {
            OnUpdateTilePositionOffset();
        }
    }

    public void SetTileOffsetPositionX(float val)
    {
        _tilePositionOffset.x = val;
        if (OnUpdateTilePositionOffset != null)
        {
            OnUpdateTilePositionOffset();
        }
    }

    public void SetTileOffsetPositionY(float val)
    {
        _tilePositionOffset.y = val;
        if (OnUpdateTilePositionOffset != null)
        {
            OnUpdateTilePositionOffset();
        }
    }

    public float TileRotation
    {
        get { return _tileRotation; }
    }

    public void SetTileRotation(float value)
    {
        _tileRotation = value;
        RendererUpdateRequired();
    }

    public float TileScale
    {
        get { return _tileScale; }
    }

    public void SetTileScale(float value)
    {
        _tileScale = value;
        RendererUpdateRequired();
    }

    /// <summary>
    /// The backing delegate is not serialized, so a loaded preset starts with no listeners.
    /// </summary>
    [field: System.NonSerialized]
    public event VoidEvent OnUpdateTilePositionOffset;

    public float BrushWidth
    {
        get { return _brushWidth; }
    }

    public void SetBrushWidth(float value)
    {
        _brushWidth = value;
    }

    public bool SoftBrush
    {
        get { return _softBrush; }
    }

    public void SetSoftBrush(bool value)
    {
        _softBrush = value;
    }

    public bool Noise
    {
        get { return _noise; }
    }

    public void SetNoise(bool value)
    {
        // A seed of 0 is replaced by a random one the first time noise is toggled. If the random
        // draw is 0, the seed stays 0 and is drawn again on the next call.
        _noise = value;
        if (_noiseSeed == 0)
        {
            SetRandomNoiseSeed();
        }
        RendererUpdateRequired();
    }

    public float NoiseSeed
    {
        get { return _noiseSeed; }
    }

    public void SetRandomNoiseSeed()
    {
        // Random.Range with int arguments excludes the maximum, giving 0 to 99999.
        SetNoiseSeed(Random.Range(0, 100000));
    }

    public void SetNoiseSeed(float value)
    {
        // Clamps into 0 to 100000; 150000 becomes 100000 and -5 becomes 0.
        _noiseSeed = Mathf.Clamp(value, 0, 100000);
        RendererUpdateRequired();
    }

    public float NoiseScale
    {
        get { return _noiseScale; }
    }

    public void SetNoiseScale(float value)
    {
        _noiseScale = value;
        RendererUpdateRequired();
    }

    public float NoiseAddition
    {
        get { return _noiseAddition; }
    }

    public void SetNoiseAddition(float val)
    {
        _noiseAddition = val;
        RendererUpdateRequired();
    }

    public List<SVector2> Points
    {
        get { return _points; }
    }

    /// <summary>
    /// Builds a new list on every read, so changes to it do not reach _points.
    /// </summary>
    public List<Vector2> PointsAsVector2
    {
        get
        {
            List<Vector2> ret = new List<Vector2>();
            for (int i = 0; i < _points.Count; i++)
            {
                ret.Add(_points[i].ToVector2());
            }
            return ret;
        }
    }

    /// <summary>
    /// Indexes outside 0 to Count - 1 are ignored without error. The point is stored as given, and
    /// no update is raised.
    /// </summary>
    public void SetPoint(int pointID, SVector2 point)
    {
        if (pointID < 0 || pointID > _points.Count - 1) return;

        _points[pointID] = point;
    }

    public void RefreshPointsOffset()
    {
        
    }

    /// <summary>
    /// True when position plus pivot lies within 0.01 of the origin on both axes; position (0.005,
    /// 0) and pivot (0, -0.003) give true.
    /// </summary>
    public bool IsGroupDuplicate
    {
        get 
        {
            Vector2 absPosition = _position.ToVector2() + _pivot.ToVector2();
            return Mathf.Abs(absPosition.x) < 0.01f && Mathf.Abs(absPosition.y) < 0.01f; 
        }
    }

    #region Equality

    /// <summary>
    /// Compares only the shared preset fields, so brush, noise and point settings do not affect
    /// equality.
    /// </summary>
    public static bool operator ==(DrasavoTilePresetTileable s1, DrasavoTilePresetTileable s2)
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

    public static bool operator !=(DrasavoTilePresetTileable s1, DrasavoTilePresetTileable s2)
    {
        return !(s1 == s2);
    }

    /// <summary>
    /// Exact DrasavoTilePresetBase objects fall back to the base operator; other types return false.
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
        return this == (DrasavoTilePresetTileable)obj;
    }

    public override int GetHashCode()
    {
        // Logs the tile name and hash on every call, then returns the hash of the joined fields.
        // _mapLevel is left out, and a null position adds nothing.
        Debug.Log(_tileName + ": " + (_name + _tileName + _tilePack + _tileCreator + _tilePath + _tileType.ToString() + _category.ToString() + _sortingOrder.ToString() + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode());
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath + _tileType.ToString() + _category.ToString() + _sortingOrder.ToString() + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode();
    }
    #endregion
}
