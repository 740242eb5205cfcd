/*
 * Identifies a tile by its pack, name, creator and tile type, and makes two instances holding the
 * same four values equal under ==, != and Equals. GetHashCode is built from the same four values,
 * so tiles that compare equal also hash alike and can serve as dictionary keys or set members.
 */
using System;

/// <summary>
/// The legacy identity of a tile: pack, name, creator and type. Equal by value over all four.
/// </summary>
[Serializable]
public class PresetTile
{
    private string _pack;
    private string _name;
    private string _creator;
    private DrasavoTile.TileType _tileType;

    public PresetTile(string pack, string name, string creator, DrasavoTile.TileType type)
    {
        _pack = pack;
        _name = name;
        _creator = creator;
        _tileType = type;
    }

    public string Name { get { return _name; } }
    public string Pack { get { return _pack; } }
    public string Creator { get { return _creator; } }
    public DrasavoTile.TileType TileType { get { return _tileType; } }

    public static bool operator ==(PresetTile a, PresetTile b)
    {
        if (ReferenceEquals(a, b)) return true;
        // The casts to object make this a reference null test; comparing a or b to null directly
        // would call this same operator again and recurse.
        if ((object)a == null || (object)b == null) return false;
        return a._pack == b._pack && a._name == b._name && a._creator == b._creator && a._tileType == b._tileType;
    }

    public static bool operator !=(PresetTile a, PresetTile b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return this == (obj as PresetTile);
    }

    public override int GetHashCode()
    {
        // Example: pack "A", name "B", creator "C" and a tile type whose value is 2 hash the
        // string "A|B|C|2". The separators keep pack "AB" with name "C" apart from pack "A" with
        // name "BC".
        return (_pack + "|" + _name + "|" + _creator + "|" + (int)_tileType).GetHashCode();
    }

    public override string ToString()
    {
        return _name + " - " + _pack + " - " + _creator + " - " + _tileType;
    }
}
