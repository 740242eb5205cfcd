/*
 * Holds the data that every placed map element shares: preset, image, position, rotation, scale,
 * sorting order, visibility, map level, shadow flags, lock and pivot. It also provides virtual
 * hooks that subclasses override to read from or build their scene object. The GameObject is not
 * saved, so after a load it is null until CreateMapTile or UpdateGameObject supplies one. Load
 * callbacks give defaults to missing fields and repair a zero scale, and the == operator compares
 * preset, position, sorting order and scene object.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class DrasavoMapTileBase
{
    protected DrasavoImage _image;

    /// <summary>
    /// Not saved. It is set by the GameObject constructor, by UpdateGameObject and by subclasses.
    /// </summary>
    [System.NonSerialized]
    protected GameObject myObject;

    protected PresetTile _tile;
    protected SVector2 _position;
    /// <summary>
    /// Backs the Rotation property and SetRotation.
    /// </summary>
    protected float gi;
    protected float _scale;
    protected int _sortingOrder;
    protected bool _hidden;

    protected int _mapLevel;

    protected bool _hasDropShadow;
    protected bool _hasShadow;
    protected bool _locked;
    protected SVector2 _pivot;

    protected bool embedded;

    public DrasavoMapTileBase()
    {
    }

    /// <summary>
    /// Leaves position null and scale 0 until they are set.
    /// </summary>
    public DrasavoMapTileBase(PresetTile tile)
    {
        _tile = tile;
    }

    /// <summary>
    /// Keeps only x and y of the object's position, and starts with rotation 0 and scale 1.
    /// </summary>
    public DrasavoMapTileBase(PresetTile tile, GameObject baseObj)
    {
        _tile = tile;

        myObject = baseObj;

        _position = new SVector2((Vector2)baseObj.transform.position);
        gi = 0;
        _scale = 1;
    }

    /// <summary>
    /// Copies hidden, level, shadow, lock and pivot only; preset, position, rotation and scale are
    /// left to the caller.
    /// </summary>
    public void Duplicate(DrasavoMapTileBase duplicate)
    {
        _hidden = duplicate._hidden;
        _mapLevel = duplicate._mapLevel;

        _hasDropShadow = duplicate._hasDropShadow;
        _hasShadow = duplicate._hasShadow;
        _locked = duplicate._locked;
        _pivot = duplicate._pivot;
    }

    public void SetMapLevel(int level)
    {
        _mapLevel = level;
    }

    public GameObject MyObject
    {
        get => myObject;
    }
    public PresetTile MyPreset
    {
        get => _tile;
    }
    public DrasavoImage Image
    {
        get => _image;
    }
    public SVector2 Position
    {
        get => _position;
    }
    public float Rotation
    {
        get => gi;
    }
    public float Scale
    {
        get => _scale;
    }

    public int MapLevel
    {
        get => _mapLevel;
    }
    public int SortingOrder
    {
        get => _sortingOrder;
    }
    public bool Hidden
    {
        get => _hidden;
    }
    public bool Locked
    {
        get => _locked;
    }
    public bool Embedded
    {
        get => embedded;
    }
    public void SetLocked(bool locked)
    {
        _locked = locked;
    }

    public void UpdateGameObject(GameObject newObj)
    {
        myObject = newObj;
    }

    public void SetImage(DrasavoImage img)
    {
        _image = img;
    }

    public bool GetDropShadow()
    {
        return _hasDropShadow;
    }

    public bool GetShadow()
    {
        return _hasShadow;
    }

    public void SetHidden(bool value)
    {
        _hidden = value;
    }

    public void SetDropShadow(bool value)
    {
        _hasDropShadow = value;
    }
    public void SetShadow(bool value)
    {
        _hasShadow = value;
    }

    public void SetPivot(Vector2 pivot)
    {
        _pivot = new SVector2(pivot);
    }

    public void SetRotation(float rotation)
    {
        gi = rotation;
    }

    public void SetScale(float size)
    {
        _scale = size;
    }

    public void SetEmbedded(bool value)
    {
        embedded = value;
    }

    public void SetPreset(PresetTile tile)
    {
        _tile = tile;
    }

    #region Getters
    public Vector2 Pivot
    {
        get
        {
            // A pivot that was never set is null, so the origin is returned.
            if (_pivot == null)
            {
                return Vector2.zero;
            }
            else
            {
                return _pivot.ToVector2();
            }
        }
    }
    #endregion

    #region Virtuals
    public virtual void SetAllVariables()
    {
    }

    public virtual void SetEmbeddedMedia()
    {
    }

    /// <summary>
    /// The base reports false; the subclasses here return true.
    /// </summary>
    public virtual bool CreateMapTile(bool embedded = false)
    {
        return false;
    }
    #endregion

    /// <summary>
    /// Runs before saved fields are read, giving position zero, rotation 0, scale 1 and not
    /// embedded to any field the save lacks.
    /// </summary>
    [OnDeserializing]
    void SetDefaultValues(StreamingContext context)
    {
        _position = new SVector2(Vector2.zero);
        embedded = false;

        gi = 0;
        _scale = 1;
    }

    /// <summary>
    /// Also catches a scale that was saved as 0, which the defaults set before reading cannot do.
    /// </summary>
    [OnDeserialized]
    void FixScaleIssue(StreamingContext context)
    {
        if(_scale == 0)
        {
            _scale = 1;
        }
    }

    public static bool operator ==(DrasavoMapTileBase map1, DrasavoMapTileBase map2)
    {
        // Casting to object compares references, so these null checks do not call this operator
        // again.
        if ((object)map1 == null)
        {
            return (object)map2 == null;
        }
        else if ((object)map2 == null)
        {
            return false;
        }

        // Both sides need a non-null preset and position here. They match only with the same
        // preset name and pack, exact x and y, the same sorting order and the very same scene
        // object.
        return (map1._tile.Name == map2._tile.Name && map1._tile.Pack == map2._tile.Pack && map1._position.x == map2._position.x && map1._position.y == map2._position.y && map1._sortingOrder == map2._sortingOrder && (object)map1.MyObject == (object)map2.MyObject);
    }

    public static bool operator !=(DrasavoMapTileBase map1, DrasavoMapTileBase map2)
    {
        return !(map1 == map2);
    }

    public override bool Equals(object obj)
    {
        // Requires the exact same runtime type, so a base instance never equals a subclass
        // instance with matching fields.
        if (obj == null || obj.GetType() != this.GetType())
            return false;

        return (this == (DrasavoMapTileBase)obj);
    }

    /// <summary>
    /// Hashes the preset name and pack alone, which == also compares, so equal tiles share a hash
    /// and moving a tile does not change it.
    /// </summary>
    public override int GetHashCode()
    {
        return (_tile?.Name + "|" + _tile?.Pack).GetHashCode();
    }
}
