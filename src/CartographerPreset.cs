/*
 * Stores a preset identified by pack, name and creator, with a category fixed to "Misc" and a list
 * of tile descriptors that skips entries already present. AddTile and RemoveTile(DrasavoTile)
 * build a PresetTile from the tile's pack, name, creator and type, so lookups rely on PresetTile's
 * Equals. Combine copies another preset's missing tiles into this one and records that preset's
 * pack and creator. That record is kept in a non-serialized field, so it is lost on serialization
 * while the merged tiles remain.
 */
using System.Collections.Generic;

using System;

[Serializable]
public class CartographerPreset
{
    public CartographerPreset(string pack, string name, string creator)
    {
        _pack = pack;
        _name = name;
        _creator = creator;

        _category = "Misc";

        _tiles = new List<PresetTile>();
    }

    public void Combine(CartographerPreset otherPreset)
    {
        if (_mergedPacks == null)
            _mergedPacks = new List<string>();

        // Each merged source is recorded as "pack|creator", the same format AllPacks uses for this
        // preset's own entry.
        _mergedPacks.Add(otherPreset._pack + "|" + otherPreset._creator);

        foreach (PresetTile entry in otherPreset._tiles)
        {
            // Contains uses PresetTile's Equals, so a tile is skipped only when it counts as equal
            // to one already in the list.
            if(!_tiles.Contains(entry))
                _tiles.Add(entry);
        }
    }

    // Properties

    private string _name;
    public string Name
    {
        get { return _name; }
    }

    private string _pack;
    public string Pack
    {
        get { return _pack; }
    }

    private string _creator;
    public string Creator
    {
        get { return _creator; }
    }

    [NonSerialized] private List<string> _mergedPacks;
    public List<string> AllPacks
    {
        get
        {
            // The field is NonSerialized, so it can be null after deserialization even if it was
            // filled before.
            if(_mergedPacks == null)
                _mergedPacks = new List<string>();

            // A new list is built on each call, so changes to it do not reach the preset. This
            // preset comes first, then merged packs: "A|Ann", "B|Bo".
            List<string> result = new List<string>();
            result.Add(_pack + "|" + _creator);

            foreach (string entry in _mergedPacks)
            {
                result.Add(entry);
            }

            return result;
        }
    }

    private string _category;
    public string Category
    {
        get { return _category; }
    }

    private DrasavoTile.TileType _tileType;


    private List<PresetTile> _tiles;
    /// <summary>
    /// The live list is returned, so callers who add to it bypass AddTile's duplicate check.
    /// </summary>
    public List<PresetTile> Tiles
    {
        get { return _tiles; }
    }

    // Methods
    public void AddTile(DrasavoTile tile)
    {
        PresetTile l_tile = new PresetTile(tile.Pack, tile.Name, tile.Creator, tile.Type);
        if (!_tiles.Contains(l_tile))
            _tiles.Add(l_tile);
    }

    public void RemoveTile(DrasavoTile tile)
    {
        // List.Remove drops only the first element equal to the rebuilt descriptor and does
        // nothing if none matches.
        _tiles.Remove(new PresetTile(tile.Pack, tile.Name, tile.Creator, tile.Type));
    }

    public void RemoveTile(PresetTile tile)
    {
        _tiles.Remove(tile);
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public void SetPack(string pack)
    {
        _pack = pack;
    }

    public void SetCreator(string creator)
    {
        _creator = creator;
    }

}
