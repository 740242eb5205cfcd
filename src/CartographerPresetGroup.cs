/*
 * Groups major preset collections under a name and an official flag. GetCollection returns a
 * name-sorted copy of the major collections and hides empty ones unless asked to include them.
 * AllPointers flattens every pointer of every collection in every major collection into one list.
 * SetPackDetails passes pack and creator down to each major collection. Adding relies on the major
 * collection type's equality, and groups themselves are equal, and hash alike, by name only.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

[Serializable]
public class CartographerPresetGroup
{
    private string _name;
    private bool _official;
    private List<CartographerPresetMajorCollection> _cartographerPresets;
  
    public CartographerPresetGroup(string name, bool official)
    {
        _name = name;
        _official = official;
        _cartographerPresets = new List<CartographerPresetMajorCollection>();
    }

    public void CopyCartographerGroupContents(CartographerPresetGroup group)
    {
        _cartographerPresets = new List<CartographerPresetMajorCollection>();
        foreach (CartographerPresetMajorCollection PMC in group._cartographerPresets)
        {
            _cartographerPresets.Add(new CartographerPresetMajorCollection(PMC));
        }
    }

    /// <summary>
    /// Keeps a major collection if it holds at least one preset or if includeEmpty is true; the
    /// non-short-circuit | gives the same result as || here. The returned list is new and ordered
    /// by name, but its elements are the stored collections themselves.
    /// </summary>
    public List<CartographerPresetMajorCollection> GetCollection(bool includeEmpty = false)
    {
        List<CartographerPresetMajorCollection> presets = new List<CartographerPresetMajorCollection>();
        foreach (CartographerPresetMajorCollection preset in _cartographerPresets)
        {
            if (preset.Presets.Count > 0 | includeEmpty)
            {
                presets.Add(preset);
            }
        }
        return presets.OrderBy(x => x.Name).ToList();
    }

    public void SetPackDetails(string pack, string creator)
    {
        foreach (CartographerPresetMajorCollection PMC in _cartographerPresets)
        {
            PMC.ChangePackDetails(pack, creator);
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

    public bool Official
    {
        get
        {
            return _official;
        }
        private set
        {
            return;
        }
    }

    public void SetOfficial(bool official)
    {
        _official = official;
    }

    public int MajorCollectionCount
    {
        get
        {
            return _cartographerPresets.Count;
        }
    }

    /// <summary>
    /// Returns the first major collection whose name matches exactly, or null when none matches.
    /// </summary>
    public CartographerPresetMajorCollection GetMajorCollectionForName(string name)
    {
        foreach (CartographerPresetMajorCollection PMC in _cartographerPresets)
        {
            if (PMC.Name == name)
            {
                return PMC;
            }
        }
        return null;
    }

    /// <summary>
    /// Contains uses the Equals of CartographerPresetMajorCollection, so a collection that Equals
    /// one already held is not added again.
    /// </summary>
    public void AddMajorPresetCollection(CartographerPresetMajorCollection collection)
    {
        if (!_cartographerPresets.Contains(collection))
        {
            _cartographerPresets.Add(collection);
        }
    }

    public void RemoveMajorPresetCollection(CartographerPresetMajorCollection collection)
    {
        _cartographerPresets.Remove(collection);
    }

    /// <summary>
    /// Builds a new list on every read. Pointers come grouped by major collection and then by
    /// collection, each collection's pointers sorted by name, and duplicates across collections are
    /// kept.
    /// </summary>
    public List<DrasavoTilePresetPointer> AllPointers
    {
        get
        {
            List<DrasavoTilePresetPointer> allPointers = new List<DrasavoTilePresetPointer>();
            foreach (CartographerPresetMajorCollection PMC in _cartographerPresets)
            {
                foreach (CartographerPresetCollection collection in PMC.Presets)
                {
                    foreach (DrasavoTilePresetPointer pointer in collection.Pointers)
                    {
                        allPointers.Add(pointer);
                    }
                }
            }
            return allPointers;
        }
    }

    public static bool operator ==(CartographerPresetGroup s1, CartographerPresetGroup s2)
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

    public static bool operator !=(CartographerPresetGroup s1, CartographerPresetGroup s2)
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
            return this == (CartographerPresetGroup)obj;
        }
    }

    public override int GetHashCode()
    {
        return _name.GetHashCode();
    }
}
