/*
 * Holds the saved state of one tile placed on a map: the preset it came from, how it is placed,
 * and, outside serialization, the scene GameObject that shows it. The constructors fill in the
 * preset and either derive or take the placement type. The scene object is attached later through
 * SetMyObject or UpdateGameObject. Equality pairs the preset comparison with the identity of the
 * scene object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ChartedSkies.Options;
using UnityEngine;

/// <summary>
/// Return the Map Tile class set
/// </summary>
[Serializable]
public class DrasavoMapTileUpgradeBase
{
    /// <summary>
    /// Preset this placement was made from; OverrideTileInfo can swap it after construction.
    /// </summary>
    protected DrasavoTilePresetBase _tileInfo;

    public MapOptions.ObjectPlacementType _placementType;
    public MapOptions.PlacementType _brushType;
    public MapOptions.GridType _gridType;

    //Keep track of my own true size, so I can return to it if I swap between variations and the size changes
    private float _trueSize = -1;
    private float spriteWidth;

    private List<object> _additionalData;

    //Used by TileSelectManager to keep track of original game object
    [NonSerialized]
    protected GameObject myObject;


    /// <summary>
    /// Leaves every field at its default, with no preset.
    /// </summary>
    public DrasavoMapTileUpgradeBase()
    {
    }

        /// <summary>
        /// Tilable presets get Tile placement and every other tile type gets Object; brush and grid
        /// types keep their defaults.
        /// </summary>
        public DrasavoMapTileUpgradeBase(DrasavoTilePresetBase tile)
        {
            _tileInfo = tile;

            if (tile.TileType == DrasavoTile.TileType.Tilable)
            {
                _placementType = MapOptions.ObjectPlacementType.Tile;
            }
            else
            {
                _placementType = MapOptions.ObjectPlacementType.Object;
            }
        }

        /// <summary>
        /// Grid type keeps its default.
        /// </summary>
        public DrasavoMapTileUpgradeBase(DrasavoTilePresetBase tile, MapOptions.ObjectPlacementType objPlacement, MapOptions.PlacementType minorPlacement)
        {
            _tileInfo = tile;
            _placementType = objPlacement;
            _brushType = minorPlacement;
        }

        /// <summary>
        /// Placement, brush and grid types stay at their defaults.
        /// </summary>
        public DrasavoMapTileUpgradeBase(DrasavoTilePresetBase tile, GameObject baseObj)
        {
            _tileInfo = tile;
            myObject = baseObj;
        }

    public GameObject MyObject
    {
        get {   return myObject; }
    }

    public void SetMyObject(GameObject g)
    {
        myObject = g;
    }

    public virtual DrasavoTilePresetBase TileInfo
    {
        get { return _tileInfo; }
    }

    public void OverrideTileInfo(DrasavoTilePresetBase newPreset)
    {
        _tileInfo = newPreset;
    }

    public void UpdateGameObject(GameObject newObj)
    {
        myObject = newObj;
    }


    public static bool operator ==(DrasavoMapTileUpgradeBase map1, DrasavoMapTileUpgradeBase map2)
    {
        if (((object)map1) == null)
            return ((object)map2) == null;

        if (((object)map2) == null)
            return false;

        // The object casts skip Unity's overloaded == on GameObjects, so scene objects match by
        // reference only, and the same preset on two GameObjects counts as two tiles.
        return (map1._tileInfo == map2._tileInfo && (object)map1.MyObject == (object)map2.MyObject);
    }

    public static bool operator !=(DrasavoMapTileUpgradeBase map1, DrasavoMapTileUpgradeBase map2)
    {
        return !(map1 == map2);
    }

    public override bool Equals(object obj)
    {
        if (obj == null || obj.GetType() != GetType())
            return false;

        return this == (DrasavoMapTileUpgradeBase)obj;
    }

    /// <summary>
    /// Hashes the preset's tile name, pack and creator, which the preset == also compares, so equal
    /// placements share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return (_tileInfo?.TileName + "|" + _tileInfo?.TilePack + "|" + _tileInfo?.TileCreator).GetHashCode();
    }

    /// <summary>
    /// Loading discards any saved size and restores the -1 the field starts with.
    /// </summary>
    [OnDeserialized]
    public void ResetTrueSize(StreamingContext context)
    {
        _trueSize = -1;
    }    
}
