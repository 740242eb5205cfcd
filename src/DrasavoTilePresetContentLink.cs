/*
 * Holds a preset that points at outside content through a base path and a content type, on top of
 * the shared preset fields. The constructor can copy from any preset, but it takes the content
 * path and type only when the source is also a content link. Level-only display always starts off.
 * Equality and hashing use only the shared preset fields, so two links that differ only in content
 * path compare equal.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DrasavoTilePresetContentLink : DrasavoTilePresetBase
{
    // Display Scene
    protected string _contentBasePath;
    protected string _contentType;

    protected bool _onlyShowOnMyLevel; // When on, the link content will only display if the map's current level matches the _currentMapLevel

    // Map Options
    [NonSerialized]
    public bool _videoFile;

    /// <summary>
    /// Category is read from the source preset. The content fields stay null unless the source is
    /// itself a content link.
    /// </summary>
    public DrasavoTilePresetContentLink(DrasavoTilePresetBase tile, bool copySortOrder = false) : base(tile, copySortOrder)
    {
        _category = tile.Category;
        if (tile is DrasavoTilePresetContentLink)
        {
            var link = tile as DrasavoTilePresetContentLink;
            _contentType = link._contentType;
            _contentBasePath = link._contentBasePath;
        }
        _onlyShowOnMyLevel = false;
    }

    /// <summary>
    /// Passes copyTile on to the base, and copies no content path or type.
    /// </summary>
    public override void CopyValuesFromOtherPreset(DrasavoTilePresetBase other, bool copyTile = true)
    {
        base.CopyValuesFromOtherPreset(other, copyTile);
    }

    public string ContentPath { get => _contentBasePath; }

    public void SetContentPath(string path)
    {
        Debug.Log(_tileName + " Setting new content path: " + path);
        _contentBasePath = path;
    }

    #region Equality

    public static bool operator ==(DrasavoTilePresetContentLink s1, DrasavoTilePresetContentLink s2)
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

    public static bool operator !=(DrasavoTilePresetContentLink s1, DrasavoTilePresetContentLink s2)
    {
        return !(s1 == s2);
    }

    /// <summary>
    /// An object whose exact type is DrasavoTilePresetBase is compared with the base operator; any
    /// other type returns false.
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
        return this == (DrasavoTilePresetContentLink)obj;
    }

    public override int GetHashCode()
    {
        // Uses the same fields as ==, except that _mapLevel is left out; a null position adds
        // nothing to the string.
        return (_name + _tileName + _tilePack + _tileCreator + _tilePath + _tileType.ToString() + _category.ToString() + _sortingOrder.ToString() + _position?.ToString() + _defaultPlacementType.ToString()).GetHashCode();
    }
    #endregion
}
