/*
 * Keeps a list of map objects that are placed together as one preset, along with a thumbnail
 * image, its scale, and an offset for the group's position. Objects are added, removed and read
 * through the live list. CopyValuesFromOtherPreset replaces that list with a new one holding the
 * other group's entries. SetGroupedContentPack fills in pack and creator for entries that have
 * neither. Equality and hashing use only the shared preset fields, not the grouped objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DrasavoTilePresetGroup : DrasavoTilePresetBase
{
    private List<DrasavoMapTileUpgradeBase> _groupedPresets;
    private DrasavoImage _thumbnail;
    private float _thumbnailScale;
    private SVector2 _positionOffset;


    /// <summary>
    /// Sets the base fields and starts an empty _groupedPresets, which CopyValuesFromOtherPreset
    /// can replace with another group's entries.
    /// </summary>
    public DrasavoTilePresetGroup(DrasavoTilePresetBase tile, bool copySortOrder = false) : base(tile, copySortOrder)
    {
        _groupedPresets = new List<DrasavoMapTileUpgradeBase>();
    }

    /// <summary>
    /// Expects other to be a group. The new list holds the same entries in the same order, so later
    /// adds or removes on either group leave the other's list unchanged.
    /// </summary>
    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        DrasavoTilePresetGroup preset = other as DrasavoTilePresetGroup;
        base.CopyValuesFromOtherPreset(other, copyTile);
        _groupedPresets = new List<DrasavoMapTileUpgradeBase>();
        foreach (var item in preset._groupedPresets)
        {
            _groupedPresets.Add(item);
        }
    }

    /// <summary>
    /// Only entries whose pack and creator are both empty get the given values; an entry with pack
    /// "" and creator "x", for example, is left unchanged.
    /// </summary>
    public void SetGroupedContentPack(string packName, string packCreator)
    {
        foreach (var item in _groupedPresets)
        {
            if (item.TileInfo.TilePack == "" && item.TileInfo.TileCreator == "")
            {
                item.TileInfo.SetCreator(packCreator);
                item.TileInfo.SetPack(packName);
            }
        }
    }


    public void AddObjectToGroup(DrasavoMapTileUpgradeBase preset)
    {
        _groupedPresets.Add(preset);
    }

    public void RemoveObjectFromGroup(DrasavoMapTileUpgradeBase preset)
    {
        _groupedPresets.Remove(preset);
    }

    /// <summary>
    /// Returns the live list, so edits made through it change this group directly.
    /// </summary>
    public List<DrasavoMapTileUpgradeBase> GroupObjects
    {
        get
        {
            return _groupedPresets;
        }
    }

    public DrasavoImage Thumbnail
    {
        get
        {
            return _thumbnail;
        }
    }

    public float ThumbnailScale
    {
        get { return _thumbnailScale; }
    }

    public void SetThumbnail(DrasavoImage thumbnail, float scale)
    {
        _thumbnail = thumbnail;
        _thumbnailScale = scale;
    }

    public SVector2 PositionOffset
    {
        get { return _positionOffset; }
    }

    /// <summary>
    /// Copies x and y into a new SVector2 held by the preset.
    /// </summary>
    public void SetPositionOffset(Vector2 offset)
    {
        _positionOffset = new SVector2(offset.x, offset.y);
    }

    #region Equality

    public static bool operator ==(DrasavoTilePresetGroup s1, DrasavoTilePresetGroup s2)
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

    public static bool operator !=(DrasavoTilePresetGroup s1, DrasavoTilePresetGroup s2)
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
        return this == (DrasavoTilePresetGroup)obj;
    }

    public override int GetHashCode()
    {
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath + _tileType.ToString() + _category.ToString() + _sortingOrder.ToString() + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode();
    }
    #endregion
}
