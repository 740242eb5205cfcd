/*
 * Groups minor preset collections under one renameable name. The copy constructor builds a new
 * collection object for each entry through that type's own copy constructor. Presets lists only
 * collections with at least one pointer, while PresetsShowingEmpty lists all of them. Both return
 * a fresh list sorted by name in descending order, holding the same instances as the internal
 * list. ChangePackDetails passes the new pack and creator on to every minor collection.
 */
using System.Collections.Generic;
using System.Linq;

using System;
using UnityEngine;

[Serializable]
public class CartographerPresetMajorCollection
{
    public CartographerPresetMajorCollection(string name)
    {
        _name = name;
        _minorPresets = new List<CartographerPresetCollection>();
    }

    public CartographerPresetMajorCollection(CartographerPresetMajorCollection other)
    {
        _name = other._name;
        _minorPresets = new List<CartographerPresetCollection>();

        foreach (CartographerPresetCollection entry in other._minorPresets)
        {
            // New collection objects are added, so the copy's list does not share entries with the
            // original.
            _minorPresets.Add(new CartographerPresetCollection(entry));
        }
    }

    // Properties

    private string _name;
    public string Name
    {
        get { return _name; }
    }

    public void SetName(string name)
    {
        _name = name;
    }

    private List<CartographerPresetCollection> _minorPresets;
    public List<CartographerPresetCollection> Presets
    {
        get 
        {
            List<CartographerPresetCollection> result = new List<CartographerPresetCollection>();
            foreach (CartographerPresetCollection entry in _minorPresets)
            {
                // Collections with no pointers are left out, so empty ones only appear through
                // PresetsShowingEmpty.
                if(entry.Pointers.Count > 0)
                    result.Add(entry);
            }

            // Descending order puts "Roads" before "Forest".
            return result.OrderByDescending(x => x.Name).ToList(); 
        }
    }

    public List<CartographerPresetCollection> PresetsShowingEmpty
    {
        get
        {
            List<CartographerPresetCollection> result = new List<CartographerPresetCollection>();
            foreach (CartographerPresetCollection entry in _minorPresets)
            {
                    result.Add(entry);
            }

            return result.OrderByDescending(x => x.Name).ToList();
        }
    }

    // Methods

    public void RemovePreset(CartographerPresetCollection preset)
    {
        Debug.Log("Removing preset: " + preset);
        // The lists returned by Presets hold the same instances, so an entry taken from them can
        // be removed here; Remove drops only the first match.
        _minorPresets.Remove(preset);
    }

    public void Rename(string newName)
    {
        _name = newName;
    }

    public void ChangePackDetails(string pack, string creator)
    {
        foreach (CartographerPresetCollection entry in _minorPresets)
        {
            entry.ChangePackDetails(pack, creator);
        }
    }
}
