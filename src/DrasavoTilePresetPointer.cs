/*
 * Identifies a preset by name, creator and pack, as a small value that can be stored and compared
 * in place of the preset itself.
 */
using System;
using UnityEngine;

[Serializable]
public struct DrasavoTilePresetPointer
{
    public string _name;
    public string _creator; // the hash for who made this happen
    public string _pack; // the hash for the pack

    public DrasavoTilePresetPointer(string name, string creator, string pack)
    {
        _name = name;
        _pack = pack;
        _creator = creator;
    }

    public DrasavoTilePresetPointer(DrasavoTilePresetBase preset)
    {
        _name = preset.PresetName;
        _creator = preset.TileCreator;
        _pack = preset.TilePack;
    }

    /// <summary>
    /// Name "a", pack "b" and creator "c" give "a - b - c"; pack comes before creator.
    /// </summary>
    public override string ToString()
    {
        return $"{_name} - {_pack} - {_creator}";
    }

    #region Equality

    /// <summary>
    /// Two pointers are equal when all three strings match exactly.
    /// </summary>
    public static bool operator ==(DrasavoTilePresetPointer s1, DrasavoTilePresetPointer s2)
    {
        if ((object)s1 == null)
        {
            return (object)s2 == null;
        }

        if ((object)s2 == null)
        {
            return false;
        }

        return s1._name == s2._name
            && s1._pack == s2._pack
            && s1._creator == s2._creator;
    }

    public static bool operator !=(DrasavoTilePresetPointer s1, DrasavoTilePresetPointer s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(object obj)
    {
        if (obj is null || obj.GetType() != this.GetType() && obj.GetType() != typeof(DrasavoTilePresetPointer))
        {
            return false;
        }
        return this == (DrasavoTilePresetPointer)obj;
    }

    public override int GetHashCode()
    {
        // Hashes the joined strings, so ("ab", "c", "") and ("a", "bc", "") share a hash while
        // comparing unequal, which equality allows.
        return (_name + _pack + _creator).GetHashCode();
    }
    #endregion
}
