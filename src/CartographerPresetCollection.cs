/*
 * Names a set of tile presets and stores them as pointers rather than full presets. Data saved
 * with the full-preset list is converted after deserialization, and the Pointers getter runs the
 * same conversion if the pointer list is still missing. Pointers always returns a new list sorted
 * by pointer name, so callers can change that list without affecting the collection. Collections
 * are equal, and hash alike, by name alone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

[Serializable]
public class CartographerPresetCollection
{
    private string _name;
    private List<DrasavoTilePresetBase> _presets;
    private List<DrasavoTilePresetPointer> _presetPointers;

    public CartographerPresetCollection(string name)
    {
        _name = name;
        _presetPointers = new List<DrasavoTilePresetPointer>();
        _presets = new List<DrasavoTilePresetBase>();
    }

    /// <summary>
    /// Copies the name and puts the other collection's pointers into a new list. The pointer
    /// entries are reused, and because they are read through Pointers they arrive sorted by name.
    /// </summary>
    public CartographerPresetCollection(CartographerPresetCollection other)
    {
        _name = other._name;
        _presetPointers = new List<DrasavoTilePresetPointer>();
        _presets = new List<DrasavoTilePresetBase>();
        foreach (DrasavoTilePresetPointer pointer in other.Pointers)
        {
            _presetPointers.Add(pointer);
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        private set
        {
            return;
        }
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public List<DrasavoTilePresetPointer> Pointers
    {
        get
        {
            List<DrasavoTilePresetPointer> savingList = new List<DrasavoTilePresetPointer>();
            if (_presetPointers == null)
            {
                ConvertPresetsToPointers(new System.Runtime.Serialization.StreamingContext());
            }
            foreach (DrasavoTilePresetPointer pointer in _presetPointers)
            {
                savingList.Add(pointer);
            }
            return savingList.OrderBy(x => x._name).ToList();
        }
    }

    public void Rename(string newName)
    {
        _name = newName;
    }

    public void ChangeCreator(string newCreator)
    {
        foreach (DrasavoTilePresetBase preset in _presets)
        {
            preset.SetCreator(newCreator);
        }
    }

    /// <summary>
    /// Fills in pack details only for pointers whose creator and pack are both empty strings; other
    /// pointers keep theirs. Example: a pointer named Rock with empty creator and pack, given pack
    /// P and creator C, is replaced by pointer Rock, C, P, since the pointer constructor takes
    /// creator before pack.
    /// </summary>
    public void ChangePackDetails(string newPack, string newCreator)
    {
        for (int i = 0; i < _presetPointers.Count; i++)
        {
            if (_presetPointers[i]._creator == "" && _presetPointers[i]._pack == "")
            {
                _presetPointers[i] = new DrasavoTilePresetPointer(_presetPointers[i]._name, newCreator, newPack);
            }
        }
    }

    public static bool operator ==(CartographerPresetCollection s1, CartographerPresetCollection s2)
    {
        if ((object)s1 == null)
        {
            return ((object)s2 == null);
        }

        if ((object)s2 == null)
        {
            return false;
        }
        return s1._name == s2._name;
    }

    public static bool operator !=(CartographerPresetCollection s1, CartographerPresetCollection s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(System.Object obj)
    {
        if (obj is null || obj.GetType() != this.GetType())
        {
            return false;
        }
        else
        {
            return this == (CartographerPresetCollection)obj;
        }
    }

    public override int GetHashCode()
    {
        return _name.GetHashCode();
    }

    /// <summary>
    /// Runs after all fields are restored. It builds pointers only when none were stored, one per
    /// stored preset, and skips multi-level presets; a pointer list that already exists, even an
    /// empty one, is left as it is.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized]
    public void ConvertPresetsToPointers(System.Runtime.Serialization.StreamingContext context)
    {
        if (_presetPointers == null)
        {
            _presetPointers = new List<DrasavoTilePresetPointer>();
            if (_presets != null)
            {
                foreach (DrasavoTilePresetBase preset in _presets)
                {
                    if (preset.TileType != DrasavoTile.TileType.MultiLevel)
                    {
                        DrasavoTilePresetPointer pointer = new DrasavoTilePresetPointer(preset);
                        _presetPointers.Add(pointer);
                    }
                }
            }
        }
    }
}
