/*
 * Keeps a tileable preset painted with a blur brush. From its base type it carries stroke points,
 * brush width, noise settings, and tile scale, rotation and offset; it adds its own blur strength.
 * Constructors build it from a placed tile, upgrade data, metadata or another preset, and any
 * source without blur data falls back to SetExtraDefaultValues. CopyValuesFromOtherPreset gives an
 * existing preset another blur preset's stroke, noise and blur settings. The == operator, Equals and
 * GetHashCode identify a preset by name, tile identity, category, order, position and placement,
 * and ignore its brush data.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DrasavoTilePresetTileableBlur : DrasavoTilePresetTileable
{
    /// <summary>
    /// Blur amount read through BlurStrength; SetBlurStrength changes it together with the renderer
    /// update call.
    /// </summary>
    private float _blurStrength;

    /// <summary>
    /// Takes the placed tile's scale, rotation, size and colour values, so a preset made from a
    /// tile on the map matches its look; the offset starts at zero, the brush width at 2.56, the blur
    /// strength at 1 and the stroke list empty.
    /// </summary>
    public DrasavoTilePresetTileableBlur(DrasavoMapTileTilable tile) : base(tile)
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
        _blurStrength = 1.0f;
    }

    public DrasavoTilePresetTileableBlur(DrasavoTileUpgrade tile) : base(tile)
    {
        SetExtraDefaultValues();
    }

    public DrasavoTilePresetTileableBlur(DrasavoTileMeta meta) : base(meta)
    {
        SetExtraDefaultValues();
    }

    /// <summary>
    /// Blur strength comes from the source only when the source is itself a blur preset; any other
    /// preset gets all the extra defaults, including strength 1. With copySortOrder the sorting
    /// order is read from the source again after the base constructor has run.
    /// </summary>
    public DrasavoTilePresetTileableBlur(DrasavoTilePresetBase tile, bool copySortOrder = false) : base(tile, copySortOrder)
    {
        if (tile is DrasavoTilePresetTileableBlur)
        {
            DrasavoTilePresetTileableBlur tileableBlur = tile as DrasavoTilePresetTileableBlur;
            _blurStrength = tileableBlur._blurStrength;
            Debug.Log("Blur strength: " + tileableBlur.BlurStrength);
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
    /// Used by every constructor whose source carries no blur data. A placement type still at None
    /// becomes Tile, so these presets always have one; any other placement type is kept.
    /// </summary>
    private void SetExtraDefaultValues()
    {
        _tileRotation = 0;
        _tileScale = 1;
        _tilePositionOffset = new SVector2(0, 0);
        _brushWidth = 2.56f;
        _noise = false;
        _noiseScale = 0.5f;
        _noiseSeed = 0;
        _points = new List<SVector2>();
        _blurStrength = 1.0f;

        if (_defaultPlacementType == MapOptions.ObjectPlacementType.None)
        {
            _defaultPlacementType = MapOptions.ObjectPlacementType.Tile;
        }
    }

    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        Debug.Log("Copying value from other: " + other.GetType());
        DrasavoTilePresetTileableBlur otherPreset = other as DrasavoTilePresetTileableBlur;
        base.CopyValuesFromOtherPreset(other, copyTile);
        _brushWidth = otherPreset._brushWidth;
        _tilePositionOffset = otherPreset._tilePositionOffset;
        _tileRotation = otherPreset._tileRotation;
        _tileScale = otherPreset._tileScale;

        // A fresh list, filled point by point below, so the two presets never share one list
        // object and strokes added to one don't appear in the other.
        _points = new List<SVector2>();

        _softBrush = otherPreset._softBrush;
        _noise = otherPreset._noise;
        _noiseScale = otherPreset._noiseScale;
        _noiseSeed = otherPreset._noiseSeed;
        _noiseAddition = otherPreset._noiseAddition;
        _blurStrength = otherPreset._blurStrength;

        for (int i = 0; i < otherPreset._points.Count; i++)
        {
            _points.Add(otherPreset._points[i]);
        }
    }

    public void SetBlurStrength(float val)
    {
        _blurStrength = val;
        RendererUpdateRequired();
    }

    public float BlurStrength
    {
        get
        {
            return _blurStrength;
        }
    }

    public static bool operator ==(DrasavoTilePresetTileableBlur s1, DrasavoTilePresetTileableBlur s2)
    {
        if ((object)s1 == null)
        {
            return ((object)s2 == null);
        }

        if ((object)s2 == null)
        {
            return false;
        }

        // Brush width, points, noise and blur strength are not compared, so two presets with the
        // same name and tile but different strokes are equal.
        return s1._name == s2._name && s1._tileName == s2._tileName
            && s1._tilePack == s2._tilePack && s1._tileCreator == s2._tileCreator
            && s1._tilePath == s2._tilePath && s1._tileType == s2._tileType
            && s1._category == s2._category && s1._sortingOrder == s2._sortingOrder
            && s1._position == s2._position && s1._mapLevel == s2._mapLevel
            && s1._defaultPlacementType == s2._defaultPlacementType;
    }

    public static bool operator !=(DrasavoTilePresetTileableBlur s1, DrasavoTilePresetTileableBlur s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(System.Object obj)
    {
        if (obj is null || obj.GetType() != this.GetType() && obj.GetType() != typeof(DrasavoTilePresetBase))
        {
            return false;
        }
        else
        {
            if (obj.GetType() == typeof(DrasavoTilePresetBase))
            {
                return this == (DrasavoTilePresetBase)obj;
            }
            else
            {
                return this == (DrasavoTilePresetTileable)obj;
            }
        }
    }

    public override int GetHashCode()
    {
        Debug.Log(_tileName + ": " + (_name + _tileName + _tilePack + _tileCreator + _tilePath +
            _tileType.ToString() + _category.ToString() + _sortingOrder.ToString() + _position?.ToString()
            + _defaultPlacementType.ToString()).GetHashCode());
        // Hashes the concatenation of the fields the == operator compares, minus map level, so
        // equal presets always share a hash; a null position adds nothing because string
        // concatenation treats null as empty.
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath +
            _tileType.ToString() + _category.ToString() + _sortingOrder.ToString()
            + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode();
    }
}
